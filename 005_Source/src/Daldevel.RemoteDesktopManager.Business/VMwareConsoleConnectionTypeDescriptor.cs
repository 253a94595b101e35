namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VMware Console entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class VMwareConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VMwareConsole;
        public override string Name => "VMware Console";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportParentHypervisorHost => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 443;
        }
    }
}
