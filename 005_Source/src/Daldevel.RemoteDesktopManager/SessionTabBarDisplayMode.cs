namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How the tab bar of the opened sessions is shown.
    /// </summary>
    public enum SessionTabBarDisplayMode
    {
        Default = 0
    }
}
