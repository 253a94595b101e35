namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data Report entries. Opening one hands it to its session application, which the host has.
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
