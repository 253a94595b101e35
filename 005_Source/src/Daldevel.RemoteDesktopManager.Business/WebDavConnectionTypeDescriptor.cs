namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// WebDAV entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class WebDavConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.WebDav;
        public override string Name => "WebDAV";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 443;
        }
    }
}
