namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Whether the sessions of an entry are recorded.
    /// </summary>
    public enum SessionRecordingMode
    {
        Disabled,
        Optional,
        OnlyWithDVLSession
    }
}
