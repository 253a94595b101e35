namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The credentials used with a Remote Desktop gateway (the values of the .rdp file setting).
    /// </summary>
    public enum RDPGatewayCredentialsSource
    {
        Ask = 0,
        SmartCard = 1,
        Any = 4
    }
}
