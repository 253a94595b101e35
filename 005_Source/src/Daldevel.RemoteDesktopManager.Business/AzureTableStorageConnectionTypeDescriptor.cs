namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Azure Table Storage entries. Opening one hands it to its session application, which the host has.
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
