namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Intel AMT entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class IntelAMTConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AMT;
        public override string Name => "Intel AMT";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 16992;
        }
    }
}
