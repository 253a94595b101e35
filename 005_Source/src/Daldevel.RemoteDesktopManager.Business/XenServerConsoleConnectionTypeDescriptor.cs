namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// XenServer Console entries. Opening one needs its session application, which the host has; here it has no connector.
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
