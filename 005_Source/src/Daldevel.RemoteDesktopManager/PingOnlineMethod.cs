namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How a data source checks that its server is reachable before connecting.
    /// </summary>
    public enum PingOnlineMethod
    {
        None = 0,
        TCP = 1
    }
}
