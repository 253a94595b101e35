namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Web Browser (http/https) entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class WebBrowserConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.WebBrowser;
        public override string Name => "Web Browser (http/https)";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportConnectionOverrides => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 80;
        }

        public override string GetUrl(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            return string.IsNullOrEmpty(connection.WebBrowserUrl) ? connection.Host : connection.WebBrowserUrl;
        }
    }
}
