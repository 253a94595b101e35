namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VirtualBox entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class VirtualBoxConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VirtualBox;
        public override string Name => "VirtualBox";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
