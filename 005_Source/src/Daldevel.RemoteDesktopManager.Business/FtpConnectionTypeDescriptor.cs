namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// FTP entries. Opening one hands it to its session application, which the host has.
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
