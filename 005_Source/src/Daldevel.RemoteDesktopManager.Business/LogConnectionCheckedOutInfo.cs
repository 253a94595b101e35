namespace Daldevel.RemoteDesktopManager.Business
{
    public class LogConnectionCheckedOutInfo : LogConnectionInfo
    {
    }
}
