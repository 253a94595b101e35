namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Proxy Tunnel entries.
    /// </summary>
    public class ProxyTunnelConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.ProxyTunnel;
        public override string Name => "Proxy Tunnel";
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 8080;
        }
    }
}
