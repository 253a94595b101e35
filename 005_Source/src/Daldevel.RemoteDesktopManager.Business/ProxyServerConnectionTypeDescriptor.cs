namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Proxy Server entries.
    /// </summary>
    public class ProxyServerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.ProxyServer;
        public override string Name => "Proxy Server";
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 8080;
        }
    }
}
