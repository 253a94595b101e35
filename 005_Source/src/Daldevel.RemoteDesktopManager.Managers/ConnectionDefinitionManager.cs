using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Tells what kind of entry a connection is (folder, credential, session...). A template counts as its kind
    /// only when the caller asks for templates too.
    /// </summary>
    public static class ConnectionDefinitionManager
    {
        /// <summary>
        /// The repository of the entries that have none.
        /// </summary>
        public static Guid DefaultRepositoryID => Guid.Empty;

        public static BrowserExtensionMetaData GetBrowserExtensionMetaData(Connection connection)
        {
            return connection == null ? null : new BrowserExtensionMetaData { Url = GetUrl(connection), UserName = connection.HostUserName };
        }

        public static string GetHost(Connection connection)
        {
            return ConnectionTypeManager.GetHost(connection);
        }

        public static string GetUrl(Connection connection)
        {
            return ConnectionTypeManager.GetUrl(connection);
        }

        public static bool IsContactType(Connection connection, bool checkForTemplate)
        {
            return Is(connection, checkForTemplate, ConnectionType.Contact);
        }

        public static bool IsCredentialType(Connection connection, bool checkForTemplate)
        {
            return Is(connection, checkForTemplate, ConnectionType.Credential, ConnectionType.CredentialConnection, ConnectionType.CredentialEntry,
                ConnectionType.CredentialHub, ConnectionType.CredentialOverride, ConnectionType.CredentialRepository, ConnectionType.CredentialResolver);
        }

        public static bool IsDataEntryType(Connection connection, bool checkForTemplate)
        {
            return Is(connection, checkForTemplate, ConnectionType.DataEntry, ConnectionType.CreditCard, ConnectionType.PasswordWallet);
        }

        public static bool IsDocumentType(Connection connection, bool checkForTemplate)
        {
            return Is(connection, checkForTemplate, ConnectionType.Document);
        }

        public static bool IsGroupType(Connection connection, bool checkForTemplate = false)
        {
            return Is(connection, checkForTemplate, ConnectionType.Group, ConnectionType.ConnectionGroup, ConnectionType.GroupRoot, ConnectionType.VirtualGroup, ConnectionType.TemplateGroup);
        }

        public static bool IsSessionScriptToolType(Connection connection, bool checkForTemplate)
        {
            return Is(connection, checkForTemplate, ConnectionType.SessionTool, ConnectionType.SessionScriptTool, ConnectionType.SessionGeneralTool, ConnectionType.Macro);
        }

        /// <summary>
        /// A session: an entry that opens a connection to a host, i.e. any other kind of entry.
        /// </summary>
        public static bool IsSessionType(Connection connection, bool checkForTemplate)
        {
            if (connection == null || (connection.IsTemplate && !checkForTemplate))
            {
                return false;
            }

            return !IsGroupType(connection, true) && !IsCredentialType(connection, true) && !IsDataEntryType(connection, true)
                && !IsContactType(connection, true) && !IsDocumentType(connection, true) && !IsSessionScriptToolType(connection, true)
                && !IsVPNType(connection, true) && connection.ConnectionType != ConnectionType.RootConnection
                && connection.ConnectionType != ConnectionType.Template && connection.ConnectionType != ConnectionType.None;
        }

        public static bool IsVPNType(Connection connection, bool checkForTemplate)
        {
            return Is(connection, checkForTemplate, ConnectionType.VPN);
        }

        private static bool Is(Connection connection, bool checkForTemplate, params ConnectionType[] types)
        {
            if (connection == null || (connection.IsTemplate && !checkForTemplate))
            {
                return false;
            }

            return Array.IndexOf(types, connection.ConnectionType) >= 0;
        }
    }
}
