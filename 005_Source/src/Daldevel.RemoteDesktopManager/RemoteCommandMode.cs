namespace Daldevel.RemoteDesktopManager
{
    public enum RemoteCommandMode
    {
        OneTime,
        Disabled
    }
}
