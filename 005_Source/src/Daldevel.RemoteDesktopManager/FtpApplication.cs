namespace Daldevel.RemoteDesktopManager
{
    public enum FtpApplication
    {
        RemoteDesktop
    }
}
