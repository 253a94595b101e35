namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How the availability of a host is checked.
    /// </summary>
    public enum PingConnectionMethod
    {
        Automatic = 0,
        Ping = 1,
        ICMP = Ping,
        Icmp = Ping,
        PortScan = 2,
        TCP = PortScan,
        NoPing = 3,
        RecheckAndClearHostOnError = 4
    }
}
