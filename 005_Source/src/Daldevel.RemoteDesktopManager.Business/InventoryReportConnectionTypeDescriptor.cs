namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Inventory Report entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class InventoryReportConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.InventoryReport;
        public override string Name => "Inventory Report";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentials => false;
    }
}
