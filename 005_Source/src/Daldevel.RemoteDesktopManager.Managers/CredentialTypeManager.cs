using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Resolves the credentials an entry uses: its own, those of a credential entry, or those its folders give it,
    /// and copies them where the entry needs them. The credential entries that keep their user name and password
    /// resolve here; the others need the resolver of their password manager.
    /// </summary>
    public static class CredentialTypeManager
    {
        private const string EmbeddedCredentialID = "4FB568BF-DBFC-46F7-8F80-C40863C64E1B";
        private const string InheritedCredentialID = "INHERITED_CREDENTIAL_ID";
        private const string ParentCredentialID = "0C6F011E-35AE-4500-A943-6FFD58111C08";

        private static readonly List<CredentialResolverConnectionTypeDescriptor> _descriptors = new List<CredentialResolverConnectionTypeDescriptor>();

        /// <summary>
        /// The descriptors of the password manager credentials; none is registered in this code.
        /// </summary>
        public static CredentialResolverConnectionTypeDescriptor[] Descriptors => _descriptors.ToArray();

        #region Descriptors

        public static CredentialResolverConnectionTypeDescriptor Find(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            return _descriptors.FirstOrDefault(d => d.ConnectionType == connectionType
                && string.Equals(d.SubType ?? string.Empty, connectionSubType ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }

        public static CredentialResolverConnectionTypeDescriptor Find(Connection connection)
        {
            return connection?.Credentials == null ? null : Find(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);
        }

        public static DataConnectionString GetConnectionString(Connection connection)
        {
            return Find(connection)?.GetConnectionString(connection);
        }

        public static DataPrivateKey GetPrivateKey(Connection connection)
        {
            return Find(connection)?.GetPrivateKey(connection);
        }

        public static string GetTypeID(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            return string.IsNullOrEmpty(connectionSubType) ? connectionType.ToString() : connectionType + connectionSubType;
        }

        /// <summary>
        /// The credentials that keep their values in the entry are always supported; the others need their descriptor.
        /// </summary>
        public static bool IsSupported(CredentialsConnection credentials)
        {
            return credentials != null && (IsStoredInEntry(credentials.CredentialType) || Find(credentials.CredentialType, credentials.ConnectionSubType) != null);
        }

        public static void SetConnectionString(Connection connection, DataConnectionString connectionString)
        {
            Find(connection)?.SetConnectionString(connection, connectionString);
        }

        public static void SetPrivateKey(Connection connection, DataPrivateKey privateKey)
        {
            Find(connection)?.SetPrivateKey(connection, privateKey);
        }

        #endregion

        #region Resolve

        /// <summary>
        /// The resolver of a credential entry; null for a password manager credential, whose resolver is not part of this code.
        /// </summary>
        public static CredentialResolver GetResolver(CredentialsConnection credentials)
        {
            return credentials != null && IsStoredInEntry(credentials.CredentialType) ? new CredentialResolver(credentials) : null;
        }

        /// <summary>
        /// Resolves the credentials of a credential entry; for another entry, those of the credential entry it inherits.
        /// </summary>
        public static CredentialResolver ResolveCredentials(Connection connectionCredential, Connection owner, CredentialRepositoryDestination destination, CredentialResolveMode credentialResolveMode)
        {
            var credential = connectionCredential;
            if (credential != null && credential.ConnectionType != ConnectionType.Credential)
            {
                credential = GetInheritedCredentialConnection(credential);
            }

            return credential == null ? null : GetResolver(credential.Credentials);
        }

        /// <summary>
        /// The credential entry the entry uses: the one it names, or the one its closest folder names when it inherits it.
        /// </summary>
        public static Connection GetInheritedCredentialConnection(Connection childConnection)
        {
            if (childConnection == null)
            {
                return null;
            }

            var credentialID = childConnection.ConnectionType == ConnectionType.DataEntry ? childConnection.DataEntry?.CredentialConnectionID : childConnection.CredentialConnectionID;
            if (credentialID == InheritedCredentialID || credentialID == ParentCredentialID)
            {
                foreach (var group in GroupConnectionTypeManager.GetInheritedGroups(childConnection, false, true))
                {
                    var groupCredentialID = group.CredentialConnectionID;
                    if (string.IsNullOrEmpty(groupCredentialID) || groupCredentialID == InheritedCredentialID || groupCredentialID == ParentCredentialID)
                    {
                        continue;
                    }

                    return FindCredential(groupCredentialID);
                }

                return null;
            }

            return FindCredential(credentialID);
        }

        public static CredentialInfo GetCredentialResolved(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, CredentialResolveMode credentialResolveMode)
        {
            var resolver = Resolve(connection, credentialConnectionID, destination, credentialResolveMode);
            return resolver == null ? null : new CredentialInfo { UserName = resolver.UserName, Domain = resolver.Domain, Password = resolver.Password };
        }

        /// <summary>
        /// Whether the credential entry offers several values to pick from (a password list).
        /// </summary>
        public static bool SupportCredentialDynamicValue(string credentialConnectionId, bool isPrivateVault)
        {
            var credential = isPrivateVault ? PrivateConnectionManager.FindConnection(credentialConnectionId) : ConnectionManager.FindConnection(credentialConnectionId);
            return credential?.Credentials?.CredentialType == CredentialResolverConnectionType.PasswordList;
        }

        /// <summary>
        /// Picking a dynamic value is done in a dialog of the user interface: nothing is picked here.
        /// </summary>
        public static CredentialDynamicParameterBrowseResult BrowseDynamicValue(Connection connection, Connection credential, string credentialDynamicValue, string credentialDynamicDescription)
        {
            return null;
        }

        #endregion

        #region Apply

        /// <summary>
        /// Copies the credentials of the credential entry into the entry.
        /// </summary>
        public static void ApplyCredentialEntry(Connection credential, Connection currentConnection)
        {
            var resolver = credential == null ? null : GetResolver(credential.Credentials);
            if (resolver != null && currentConnection != null)
            {
                Apply(currentConnection, CredentialRepositoryDestination.UsernameAndPassword, resolver, false);
            }
        }

        /// <summary>
        /// Copies the credentials of the credential entry named by <paramref name="credentialConnectionID"/> to the destination in the entry.
        /// </summary>
        public static void PrepareCredentials(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, string privateVaultSearchString = null, CredentialResolveMode credentialResolveMode = CredentialResolveMode.Default)
        {
            var resolver = Resolve(connection, credentialConnectionID, destination, credentialResolveMode);
            if (resolver != null)
            {
                Apply(connection, destination, resolver, false);
            }
        }

        public static void PrepareCredentialsDomainOnly(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination)
        {
            var resolver = Resolve(connection, credentialConnectionID, destination, CredentialResolveMode.Default);
            if (resolver != null)
            {
                Apply(connection, destination, resolver, true);
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// The credentials kept in the entry itself (no password manager).
        /// </summary>
        private static bool IsStoredInEntry(CredentialResolverConnectionType type)
        {
            return type == CredentialResolverConnectionType.None || type == CredentialResolverConnectionType.Default
                || type == CredentialResolverConnectionType.Custom || type == CredentialResolverConnectionType.Embedded;
        }

        private static Connection FindCredential(string credentialID)
        {
            if (string.IsNullOrEmpty(credentialID) || credentialID == Guid.Empty.ToString() || Connection.IsStaticCredentialID(credentialID))
            {
                return null;
            }

            return ConnectionManager.FindConnection(credentialID) ?? PrivateConnectionManager.FindConnection(credentialID);
        }

        private static CredentialResolver Resolve(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, CredentialResolveMode credentialResolveMode)
        {
            if (connection == null || string.IsNullOrEmpty(credentialConnectionID) || credentialConnectionID == Guid.Empty.ToString())
            {
                return null;
            }

            Connection credential;
            if (credentialConnectionID == EmbeddedCredentialID)
            {
                return GetResolver(connection.Credentials);
            }

            if (credentialConnectionID == InheritedCredentialID || credentialConnectionID == ParentCredentialID)
            {
                credential = GetInheritedCredentialConnection(connection);
            }
            else
            {
                credential = FindCredential(credentialConnectionID);
            }

            if (credential == null || (credentialResolveMode == CredentialResolveMode.IgnoreConnectionCredential && credential.ID == connection.ID))
            {
                return null;
            }

            return ResolveCredentials(credential, connection, destination, credentialResolveMode);
        }

        private static void Apply(Connection connection, CredentialRepositoryDestination destination, CredentialResolver resolver, bool domainOnly)
        {
            switch (destination)
            {
                case CredentialRepositoryDestination.Gateway:
                    connection.RDP.GatewayDomain = resolver.Domain;
                    if (!domainOnly)
                    {
                        connection.RDP.GatewayUserName = resolver.UserName;
                        connection.RDP.GatewayPassword = resolver.Password;
                    }

                    break;
                case CredentialRepositoryDestination.None:
                case CredentialRepositoryDestination.UsernameAndPassword:
                case CredentialRepositoryDestination.MyPersonalCredentials:
                    connection.HostDomain = resolver.Domain;
                    if (!domainOnly)
                    {
                        connection.HostUserName = resolver.UserName;
                        connection.HostPassword = resolver.Password;
                    }

                    break;
                default:
                    // The entry keeps no credentials of its own for this destination (VPN, proxy, send keys).
                    LogManager.LogDebug("No credential field for " + destination + " in the entry " + connection.Name, DebugLevel.Debug);
                    break;
            }
        }

        #endregion
    }
}
