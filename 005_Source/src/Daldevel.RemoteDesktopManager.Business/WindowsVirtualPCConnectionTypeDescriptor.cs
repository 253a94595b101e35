namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Windows Virtual PC entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class WindowsVirtualPCConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.WindowsVirtualPC;
        public override string Name => "Windows Virtual PC";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
