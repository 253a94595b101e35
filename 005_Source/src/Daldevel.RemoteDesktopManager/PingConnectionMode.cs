namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// When the host of an entry is pinged.
    /// </summary>
    public enum PingConnectionMode
    {
        Send = 1
    }
}
