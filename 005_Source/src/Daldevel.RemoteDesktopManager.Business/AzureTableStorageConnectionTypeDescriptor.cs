namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Azure Table Storage entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class AzureTableStorageConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AzureTableStorage;
        public override string Name => "Azure Table Storage";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPing => false;

        public override int GetDefaultPort(Connection connection)
        {
            return 443;
        }
    }
}
