namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How FreeRDP sessions reach an RD gateway.
    /// </summary>
    public enum FreeRDPGatewayTransport
    {
        Auto = 3
    }
}
