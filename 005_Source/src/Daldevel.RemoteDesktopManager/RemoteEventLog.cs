namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The event log read on a remote host.
    /// </summary>
    public enum RemoteEventLog
    {
        Application = 1
    }
}
