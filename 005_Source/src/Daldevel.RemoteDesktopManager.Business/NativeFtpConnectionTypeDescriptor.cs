namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// FTP (Native) entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class NativeFtpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.FileTransferProtocol;
        public override string Name => "FTP (Native)";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 21;
        }
    }
}
