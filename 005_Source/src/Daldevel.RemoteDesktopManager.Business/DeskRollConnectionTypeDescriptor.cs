namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// DeskRoll entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class DeskRollConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.DeskRoll;
        public override string Name => "DeskRoll";
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
