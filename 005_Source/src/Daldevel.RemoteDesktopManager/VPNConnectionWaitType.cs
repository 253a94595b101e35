namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How long to wait for an existing session used as a VPN.
    /// </summary>
    public enum VPNConnectionWaitType
    {
        Default = 0,
        Fix = 1
    }
}
