namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// BeyondTrust Password Safe Console entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class BeyondTrustPasswordSafeConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.BeyondTrustPasswordSafeConsole;
        public override string Name => "BeyondTrust Password Safe Console";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportCredentialRepository => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 443;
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
