namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Reads the host and the credentials of a data entry: its own host or address, and the user name, domain and
    /// password kept in the entry.
    /// </summary>
    public static class ConnectionBusinessHelper
    {
        public static string GetDataEntryHost(Connection connection)
        {
            if (connection == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(connection.DataEntry.Host))
            {
                return connection.DataEntry.Host;
            }

            return connection.DataEntry.HasType(DataEntryConnectionType.Web) ? connection.DataEntry.UrlMain : connection.Host;
        }

        public static string GetDataEntryHostDomain(Connection connection)
        {
            return connection == null ? string.Empty : connection.HostDomain;
        }

        public static string GetDataEntryHostPassword(Connection connection)
        {
            return connection == null ? string.Empty : connection.HostPassword;
        }

        public static string GetDataEntryHostUserName(Connection connection)
        {
            if (connection == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(connection.HostUserName) && connection.DataEntry.HasType(DataEntryConnectionType.SoftwareLicense))
            {
                return connection.DataEntry.SoftwareUserName;
            }

            return connection.HostUserName;
        }
    }
}
