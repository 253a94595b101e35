using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Keeps the root entry of the current data source: the entry holding the settings of the data source tree
    /// (permissions, credentials, data version).
    /// </summary>
    public static class RootConnectionManager
    {
        public static Connection RootConnection { get; set; }

        public static bool HasRootConnection => RootConnection != null;

        public static bool CanAddInRoot => SecurityManager.AllowAdd && (RootConnection == null || SecurityRoleManager.CanEdit(RootConnection));

        /// <summary>
        /// The settings of the root apply to the whole data source: the administrators only.
        /// </summary>
        public static bool CanEditRoot => SecurityManager.IsAdministrator && !SecurityManager.IsReadOnly;

        /// <summary>
        /// Whether the root gives a credential to the entries.
        /// </summary>
        public static bool HasCredentialRoot => !string.IsNullOrEmpty(RootConnection?.CredentialConnectionID);

        public static void Clear()
        {
            RootConnection = null;
        }

        /// <summary>
        /// Creates the root entry when the data source has none.
        /// </summary>
        public static void EnsureRootConnectionExists()
        {
            if (RootConnection == null)
            {
                RootConnection = Connection.CreateRoot();
            }
        }

        /// <summary>
        /// Saves the root entry in the current data source.
        /// </summary>
        public static void Save(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            DataSourceManager.DataSource?.SaveConnection(connection);
            RootConnection = connection;
        }
    }
}
