namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SFTP entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class SFTPConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SFTP;
        public override string Name => "SFTP";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPrivateKey => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 22;
        }
    }
}
