namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// pcAnywhere entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class PCAnywhereConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.PCAnywhere;
        public override string Name => "pcAnywhere";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 5631;
        }
    }
}
