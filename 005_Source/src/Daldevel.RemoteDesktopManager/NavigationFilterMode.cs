namespace Daldevel.RemoteDesktopManager
{
    public enum NavigationFilterMode
    {
        Filter
    }
}
