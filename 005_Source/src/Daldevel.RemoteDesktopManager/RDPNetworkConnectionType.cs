namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The network speed an RDP session is tuned for; the numbers are those of "connection type:i:" in .rdp files.
    /// </summary>
    public enum RDPNetworkConnectionType
    {
        Modem = 1,
        BroadbandLow = 2,
        Satellite = 3,
        BroadbandHigh = 4,
        WAN = 5,
        LAN = 6,
        AutoDetect = 7
    }
}
