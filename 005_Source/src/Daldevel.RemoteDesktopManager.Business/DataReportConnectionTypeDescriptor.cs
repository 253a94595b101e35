namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data Report entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class DataReportConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.DataReport;
        public override string Name => "Data Report";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentials => false;
        public override bool SupportPing => false;
    }
}
