namespace Daldevel.RemoteDesktopManager
{
    public class DataSourceSettings
    {
    }
}
