namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VMware Horizon entries, opened by the host's session application.
    /// </summary>
    public class VMWareHorizonConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VMWareHorizon;
        public override string Name => "VMware Horizon";
    }
}
