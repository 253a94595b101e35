namespace Daldevel.RemoteDesktopManager
{
    public enum DisplayMonitor
    {
        Primary,
        PreferedMonitor
    }
}
