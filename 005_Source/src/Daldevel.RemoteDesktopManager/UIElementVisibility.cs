namespace Daldevel.RemoteDesktopManager
{
    public enum UIElementVisibility
    {
        ShowWhenDocked = 1,
        SynchronizeWithMainWindow = 2
    }
}
