namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SSH Port Forward entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class PortForwardConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SSHTunnelAdvanced;
        public override string Name => "SSH Port Forward";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPrivateKey => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 22;
        }
    }
}
