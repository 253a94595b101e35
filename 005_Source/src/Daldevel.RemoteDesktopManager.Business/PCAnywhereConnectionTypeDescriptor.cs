namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// pcAnywhere entries. Opening one hands it to its session application, which the host has.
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
