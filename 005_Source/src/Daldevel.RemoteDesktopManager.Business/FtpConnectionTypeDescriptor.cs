namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// FTP entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class FtpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.FTP;
        public override string Name => "FTP";
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 21;
        }
    }
}
