namespace Daldevel.RemoteDesktopManager
{
    public enum IntelAMTWebSecurityType
    {
        ALLOW = 1
    }
}
