namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Splunk entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class SplunkConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Splunk;
        public override string Name => "Splunk";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 8000;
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
