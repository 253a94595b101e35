namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Microsoft Virtual PC entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class VirtualPCConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VirtualPC;
        public override string Name => "Microsoft Virtual PC";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
