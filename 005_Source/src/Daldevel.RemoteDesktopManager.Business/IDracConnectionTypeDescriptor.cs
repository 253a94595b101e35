namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Dell iDRAC entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class IDracConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.iDRAC;
        public override string Name => "Dell iDRAC";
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
