namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VMware entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class VMwareConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VMWareRemote;
        public override string Name => "VMware";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
    }
}
