namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VMware Remote Console (VMRC) entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class VMRCConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VMRC;
        public override string Name => "VMware Remote Console (VMRC)";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportParentHypervisorHost => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 902;
        }
    }
}
