namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SSH Tunnel entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class SshTerminalTunnelConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SSHTunnel;
        public override string Name => "SSH Tunnel";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPrivateKey => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 22;
        }
    }
}
