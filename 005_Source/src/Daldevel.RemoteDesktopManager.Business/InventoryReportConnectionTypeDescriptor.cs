namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Inventory Report entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class InventoryReportConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.InventoryReport;
        public override string Name => "Inventory Report";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentials => false;
    }
}
