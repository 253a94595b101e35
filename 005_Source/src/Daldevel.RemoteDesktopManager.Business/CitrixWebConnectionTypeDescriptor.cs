namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Citrix Web entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class CitrixWebConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Citrix;
        public override string Name => "Citrix Web";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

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
