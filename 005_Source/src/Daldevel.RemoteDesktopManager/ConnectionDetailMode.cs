namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How much of an entry the details panel shows.
    /// </summary>
    public enum ConnectionDetailMode
    {
        Simple = 0
    }
}
