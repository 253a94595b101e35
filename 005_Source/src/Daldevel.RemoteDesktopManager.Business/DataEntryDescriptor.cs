namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data Entry entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class DataEntryDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.DataEntry;
        public override string Name => "Data Entry";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
