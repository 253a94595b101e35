namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// DeskRoll entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class DeskRollConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.DeskRoll;
        public override string Name => "DeskRoll";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
