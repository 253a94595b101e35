namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Remote Desktop Gateway entries.
    /// </summary>
    public class GatewayConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Gateway;
        public override string Name => "Remote Desktop Gateway";
        public override bool SupportCredentialRepository => true;
        public override bool SupportOpen => false;

        public override int GetDefaultPort(Connection connection)
        {
            return 443;
        }
    }
}
