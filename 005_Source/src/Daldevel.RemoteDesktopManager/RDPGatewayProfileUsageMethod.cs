namespace Daldevel.RemoteDesktopManager
{
    public enum RDPGatewayProfileUsageMethod
    {
        Explicit,
        Custom
    }
}
