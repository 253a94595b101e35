namespace Daldevel.RemoteDesktopManager
{
    public enum DisplayMonitor
    {
        PreferedMonitor = 0,
        Primary = 4
    }
}
