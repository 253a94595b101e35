namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Amazon S3 Explorer entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class S3ConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AmazonS3;
        public override string Name => "Amazon S3 Explorer";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 443;
        }
    }
}
