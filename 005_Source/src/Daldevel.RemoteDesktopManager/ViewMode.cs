namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Which vault the navigation shows.
    /// </summary>
    public enum ViewMode
    {
        PersonalVault = 1,

        /// <summary>The opened sessions, shown as tabs.</summary>
        Tab = 2
    }
}
