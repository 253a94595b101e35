namespace Daldevel.RemoteDesktopManager
{
    public enum TabPageFocusType
    {
        List,
        Dashboard
    }
}
