namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Azure Bastion entries, opened by the host's session application.
    /// </summary>
    public class AzureBastionConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AzureBastion;
        public override string Name => "Azure Bastion";
    }
}
