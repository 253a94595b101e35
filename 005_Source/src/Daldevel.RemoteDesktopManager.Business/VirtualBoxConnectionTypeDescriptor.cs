namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VirtualBox entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class VirtualBoxConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VirtualBox;
        public override string Name => "VirtualBox";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
