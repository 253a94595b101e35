namespace Daldevel.RemoteDesktopManager
{
    public enum VMWareConsoleType
    {
        vSphereClient
    }
}
