namespace Daldevel.RemoteDesktopManager
{
    public enum IntelAMTAuthMethodType
    {
        DIGEST = 1
    }
}
