namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SSH Tunnel entries. Opening one hands it to its session application, which the host has.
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
