namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data Entry entries. Opening one hands it to its session application, which the host has.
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
