/*
 * Lookup helpers for connection entries, built on shared static collections such as
 * ConnectionsCache, Connections and the PrivateConnectionManager arrays, which are read fresh on
 * each call. Parent lookups use an entry's Parent reference or scan cached top-level entries and
 * compare their direct Children by ID. Other helpers map a requested content kind or item type to
 * one collection, and find entries whose credential or override fields point at a given
 * connection. Group paths are backslash-separated strings, and a parent path is built by dropping
 * the last segment. Null or empty input usually gives null, zero, an empty array or the input back
 * rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// Searches one level only: each cached entry's direct Children are compared with item by
        /// ID, and the first entry listing a matching child is returned; grandparents are not
        /// walked. Null entries and null children are skipped.
        /// </summary>
        public static Connection FindConnectionParent(Connection item)
        {
            if (item == null)
            {
                return null;
            }

            // The cache follows item.IsPrivate, so a private item whose parent is only in the
            // shared cache, or the reverse, gives null.
            Connection[] connectionItems = item.IsPrivate ? PrivateConnectionManager.ConnectionsCache : ConnectionsCache;
            if (connectionItems == null)
            {
                return null;
            }

            foreach (Connection connectionItem in connectionItems)
            {
                if (connectionItem == null)
                {
                    continue;
                }

                IList<Connection> children = connectionItem.Children;
                for (var i = 0; i < children.Count; i++)
                {
                    Connection child = children[i];
                    if (child == null)
                    {
                        continue;
                    }

                    // Matching is by ID rather than by reference, so a separate copy of the child
                    // object still finds its parent.
                    if (child.ID == item.ID)
                    {
                        return connectionItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the connections matching the given content
        /// </summary>
        public static Connection[] FindConnections(ConnectionContent connectionContent)
        {
            // Template and sync kinds are copied into new arrays with ToArray; the other kinds
            // return the stored arrays as they are.
            switch (connectionContent)
            {
                case ConnectionContent.Connections:
                    return Connections;
                case ConnectionContent.Sessions:
                    return Sessions;
                case ConnectionContent.LocalTemplate:
                    return TemplateManager.LocalTemplates.ToArray();
                case ConnectionContent.SharedTemplate:
                    return TemplateManager.SharedTemplates.ToArray();
                case ConnectionContent.Credentials:
                    return Credentials;
                case ConnectionContent.CredentialsAndCredentialDataEntries:
                    return CredentialsAndCredentialDataEntries;
                case ConnectionContent.ConnectionStrings:
                    return ConnectionStrings;
                case ConnectionContent.VPNs:
                    return VPNs;
                case ConnectionContent.Groups:
                    return Groups;
                case ConnectionContent.SessionTools:
                    return SessionTools;
                case ConnectionContent.ApplicationTools:
                    return ApplicationTools;
                case ConnectionContent.Contacts:
                    return Contacts;
                case ConnectionContent.DataEntries:
                    return DataEntries;
                case ConnectionContent.Computers:
                    return Computers;
                case ConnectionContent.MacroOrScriptOnly:
                    return MacroOrScriptOnly;
                case ConnectionContent.Macros:
                    return Macros;
                case ConnectionContent.Documents:
                    return Documents;
                case ConnectionContent.Phonebooks:
                    return Phonebooks;
                case ConnectionContent.SyncConnections:
                    return SyncTypeManager.SyncConnections.ToArray();
            }

            // Any content kind without a case gives an empty array rather than null.
            return new Connection[0];
        }

        /// <summary>
        /// Filters the shared cache on an exact, case-sensitive GroupMain match, so "A" does not
        /// match entries whose GroupMain is "A\B". A null or empty groupName returns the cache
        /// array itself, not a copy.
        /// </summary>
        public static Connection[] FindConnectionsInGroup(string groupName)
        {
            var connections = ConnectionsCache;

            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return new Connection[0];
            }

            if (string.IsNullOrEmpty(groupName))
            {
                return connections;
            }

            return connections.Where(connection => connection.GroupMain == groupName).ToArray();
        }

        /// <summary>
        /// Collects entries that reference connection as a credential source, private entries first
        /// and then shared ones. The override test and the field tests form an if/else, so each
        /// entry is added at most once. Override matches are tagged OverrideCredentials; field
        /// matches are tagged Tools for private entries and Unknown for shared ones.
        /// </summary>
        public static LinkedConnectionInfo[] FindLinkedConnections(Connection connection)
        {
            if (connection == null)
            {
                return new LinkedConnectionInfo[]{};
            }

            List<LinkedConnectionInfo> linkedConnections = new List<LinkedConnectionInfo>();
            var privateConnections = PrivateConnectionManager.Connections;
            for (var privateConnectionIndex = 0; privateConnectionIndex < privateConnections.Length; privateConnectionIndex++)
            {
                Connection privateConnection = privateConnections[privateConnectionIndex];

                // CredentialConnectionID on the override is compared with the ID value, while
                // PersonalCredentialConnectionID is compared with its string form. An entry that
                // has an override matching neither still reaches the field checks below.
                if (ConnectionOverrideManager.HasCredentialsOverride(privateConnection, OverrideMode.Other) &&
                    (ConnectionOverrideManager.GetConnectionOverride(privateConnection, OverrideMode.Other).CredentialConnectionID == connection.ID ||
                     ConnectionOverrideManager.GetConnectionOverride(privateConnection, OverrideMode.Other).PersonalCredentialConnectionID == connection.ID.ToString()))
                {
                    linkedConnections.Add(new LinkedConnectionInfo(privateConnection, LinkedConnectionInfoOrigin.OverrideCredentials));
                }
                else if (privateConnection.CredentialConnectionID == connection.ID.ToString() ||
                         privateConnection.Tools.CredentialConnectionID == connection.ID.ToString() ||
                         privateConnection.Tools.IntelAMTCredentialConnectionID == connection.ID.ToString() ||
                         privateConnection.Tools.IntelAMTKVMCredentialConnectionID == connection.ID.ToString() ||
                         privateConnection.Tools.ILOCredentials.CredentialConnectionID == connection.ID.ToString() ||
                         privateConnection.Tools.SpiceworksCredentials.CredentialConnectionID == connection.ID.ToString())
                {
                    linkedConnections.Add(new LinkedConnectionInfo(privateConnection, LinkedConnectionInfoOrigin.Tools));
                }
            }

            var connections = Connections;
            for (int connectionIndex = 0; connectionIndex < connections.Length; connectionIndex++)
            {
                var containerConnection = connections[connectionIndex];

                // Same override test as the private loop, applied to the shared Connections array.
                if (ConnectionOverrideManager.HasCredentialsOverride(containerConnection, OverrideMode.Other) &&
                    (ConnectionOverrideManager.GetConnectionOverride(containerConnection, OverrideMode.Other).CredentialConnectionID == connection.ID ||
                     ConnectionOverrideManager.GetConnectionOverride(containerConnection, OverrideMode.Other).PersonalCredentialConnectionID == connection.ID.ToString()))
                {
                    linkedConnections.Add(new LinkedConnectionInfo(containerConnection, LinkedConnectionInfoOrigin.OverrideCredentials));
                }
                else if (containerConnection.CredentialConnectionID == connection.ID.ToString() ||
                         containerConnection.Tools.CredentialConnectionID == connection.ID.ToString() ||
                         containerConnection.Tools.IntelAMTCredentialConnectionID == connection.ID.ToString() ||
                         containerConnection.Tools.IntelAMTKVMCredentialConnectionID == connection.ID.ToString() ||
                         containerConnection.Tools.ILOCredentials.CredentialConnectionID == connection.ID.ToString() ||
                         containerConnection.Tools.SpiceworksCredentials.CredentialConnectionID == connection.ID.ToString() ||
                         containerConnection.DataEntry.CredentialConnectionID == connection.ID.ToString())
                {
                    linkedConnections.Add(new LinkedConnectionInfo(containerConnection, LinkedConnectionInfoOrigin.Unknown));
                }
            }

            return linkedConnections.ToArray();
        }

        /// <summary>
        /// A VPN entry always gives null here. A set Parent reference wins; otherwise the shared
        /// cache is scanned for an entry whose Children hold connection's ID.
        /// </summary>
        public static Connection FindParent(Connection connection)
        {
            Connection item = connection;

            if (item != null)
            {
                if (connection.ConnectionType == ConnectionType.VPN)
                {
                    return null;
                }

                if (connection.Parent != null)
                {
                    return connection.Parent;
                }

                foreach (Connection connectionItem in ConnectionsCache)
                {
                    // Meeting connection itself in the cache means it is top-level, so null is
                    // returned at once. Entries later in the cache are not examined.
                    if (connection.ID == connectionItem.ID)
                    {
                        return null;
                    }

                    var children = connectionItem.Children;
                    for (var i = 0; i < children.Length; i++)
                    {
                        if (children[i].ID == connection.ID)
                        {
                            return connectionItem;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Null or empty input comes back unchanged. RemoveEmptyEntries drops leading, trailing and
        /// doubled separators, so "\Servers\\Web\" yields the segments Servers and Web.
        /// </summary>
        public static string FindParentGroup(string currentGroup)
        {
            if (string.IsNullOrEmpty(currentGroup))
            {
                return currentGroup;
            }

            string[] groups = currentGroup.Split(new[] {"\\"}, StringSplitOptions.RemoveEmptyEntries);
            // A single segment such as "Servers" has no parent group, so the result is an empty
            // string rather than null.
            if (groups.Length < 2)
            {
                return string.Empty;
            }

            var groupsList = new List<string>(groups);
            // For "Servers\Web\Prod" the segments Servers, Web, Prod lose Prod, and Servers and
            // Web are passed to StringUtils.Concat with a backslash separator.
            groupsList.RemoveAt(groupsList.Count - 1);

            return StringUtils.Concat(groupsList.ToArray(), "\\");
        }

        public static Connection[] FindVPNLinkedConnections(Connection connection)
        {
            if (connection == null)
            {
                return new Connection[] { };
            }

            // EndPointConnection is compared by reference, so only entries pointing at this same
            // instance are returned, not another object with an equal ID.
            return Connections.Where(e => e.EndPointConnection == connection).ToArray();
        }

        public static void FocusConnection(Connection currentConnection)
        {
            if (currentConnection == null)
            {
                return;
            }

            // Passes ID, type and main group to OpenedConnectionManager.Focus; a null entry does
            // nothing.
            OpenedConnectionManager.Focus(currentConnection.ID, currentConnection.ConnectionType, currentConnection.GroupMain);
        }

        public static string FormatDuplicateConnectionLabel(string connectionName)
        {
            // The resource format gets the entry name as its first argument and the configured
            // duplicate suffix, after environment-variable expansion, as its second.
            return String.Format(Business.DataSources.DataSourceServiceResources.DuplicateConnectionFormat, connectionName, VariableManager.ExpandEnvironmentVariables(OptionManager.Options.DuplicateEntrySuffix));
        }

        public static IConnectionTypeDescriptor[] GetDescriptors(ItemTypeEnum itemTypeEnum)
        {
            switch (itemTypeEnum)
            {
                // Each item type maps to one descriptor manager, and its descriptors are copied
                // into a new array on every call.
                case ItemTypeEnum.Connection:
                    return ConnectionTypeManager.Descriptors.ToArray();
                case ItemTypeEnum.Contact:
                    return ContactTypeManager.Descriptors.ToArray();
                case ItemTypeEnum.Credential:
                    return CredentialTypeManager.Descriptors.ToArray();
                case ItemTypeEnum.Document:
                    return DocumentTypeManager.Descriptors.ToArray();
                case ItemTypeEnum.Group:
                    return GroupConnectionTypeManager.Descriptors.ToArray();
                case ItemTypeEnum.DataEntry:
                    return DataEntryConnectionTypeManager.Descriptors.ToArray();
                case ItemTypeEnum.Tool:
                    return SessionToolTypeManager.Descriptors.ToArray();
                case ItemTypeEnum.VPN:
                    return VPNManager.Descriptors.ToArray();
                // Item types without a descriptor manager give an empty array rather than null.
                default:
                    return new IConnectionTypeDescriptor[0];
            }
        }

        public static int GetEntryCount(Connection[] connectionItems)
        {
            // Counts only entries whose Tools is non-null and Visible is true; a null Tools counts
            // as not visible. A null or empty array gives 0.
            return ArrayUtils.IsNullOrEmpty(connectionItems) ? 0 : connectionItems.Count(connection => connection.Tools?.Visible == true);
        }
        
        public static string GetGroupName(object selectedItem)
        {
            // Any object that is not a Connection, including null, gives null instead of throwing.
            return (selectedItem as Connection)?.GroupMain;
        }
    }
}
