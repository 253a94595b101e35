namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Which entries a refresh reloads.
    /// </summary>
    public enum RefreshConnectionsMode
    {
        All = 0,
        Filter = 1
    }
}
