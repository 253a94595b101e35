namespace Daldevel.RemoteDesktopManager
{
    public enum FtpSecurityType
    {
        None,
        Explicit,
        Implicit
    }
}
