namespace Daldevel.RemoteDesktopManager
{
    public enum RDPGatewayUsageMethod
    {
        None,
        Custom
    }
}
