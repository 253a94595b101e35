namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Microsoft Azure Console entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class AzureConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Azure;
        public override string Name => "Microsoft Azure Console";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPing => false;

        public override int GetDefaultPort(Connection connection)
        {
            return 443;
        }
    }
}
