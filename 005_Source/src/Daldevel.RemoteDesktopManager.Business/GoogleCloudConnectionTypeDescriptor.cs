namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Google Cloud Console entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class GoogleCloudConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.GCP;
        public override string Name => "Google Cloud Console";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPing => false;

        public override int GetDefaultPort(Connection connection)
        {
            return 443;
        }
    }
}
