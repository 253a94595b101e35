namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Which opened sessions the opened-sessions list shows.
    /// </summary>
    public enum OpenedConnectionSource
    {
        ExternalCall = 0
    }
}
