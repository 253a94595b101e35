namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Windows Virtual PC entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class WindowsVirtualPCConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.WindowsVirtualPC;
        public override string Name => "Windows Virtual PC";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
