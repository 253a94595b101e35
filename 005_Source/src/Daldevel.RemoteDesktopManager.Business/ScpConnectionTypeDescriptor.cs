namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SCP entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class ScpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SCP;
        public override string Name => "SCP";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPrivateKey => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 22;
        }
    }
}
