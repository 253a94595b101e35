namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SNMP Report entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class SNMPReportConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SNMPReport;
        public override string Name => "SNMP Report";
        public override bool SupportEmbedded => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 161;
        }
    }
}
