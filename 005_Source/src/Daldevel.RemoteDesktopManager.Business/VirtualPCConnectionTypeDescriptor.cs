namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Microsoft Virtual PC entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class VirtualPCConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VirtualPC;
        public override string Name => "Microsoft Virtual PC";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
