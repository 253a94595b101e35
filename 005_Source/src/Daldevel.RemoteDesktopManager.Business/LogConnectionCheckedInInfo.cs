namespace Daldevel.RemoteDesktopManager.Business
{
    public class LogConnectionCheckedInInfo : LogConnectionInfo
    {
    }
}
