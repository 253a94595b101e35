namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// When the VPN of an entry is closed.
    /// </summary>
    public enum VPNConnectionCloseMode
    {
        none = 0,
        prompt = 1,
        close_if_no_other_connections_are_open = 2,
        WhenSessionClose = 3
    }
}
