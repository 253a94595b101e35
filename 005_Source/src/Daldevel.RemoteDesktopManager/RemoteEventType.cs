namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The kind of event read from a remote event log.
    /// </summary>
    public enum RemoteEventType
    {
        None = 0
    }
}
