namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// FTP (Native) entries. Opening one hands it to its session application, which the host has.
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
