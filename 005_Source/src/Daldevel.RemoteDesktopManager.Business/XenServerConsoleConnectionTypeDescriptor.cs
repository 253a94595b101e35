namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// XenServer Console entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class XenServerConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.XenServer;
        public override string Name => "XenServer Console";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportParentHypervisorHost => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 443;
        }
    }
}
