namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Where the entry filter box is shown.
    /// </summary>
    public enum FilterLocation
    {
        Off = 0
    }
}
