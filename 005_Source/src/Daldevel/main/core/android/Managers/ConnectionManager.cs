/*
 * Creates, deletes and queries connection entries, and reads connection strings, credentials and
 * private keys from them. New entries come from a plain instance of a type, a given template or a
 * template the user selects; the caller's group fills in an empty Group before template
 * initialization. Deletion first drops the entry from the shared connectionCache. Offline deletes
 * are queued with OfflineManager, while online deletes go to the data source, then refresh and
 * back up. The Extract methods can first swap in the linked connection through
 * GetLinkedConnectionSafe and then pass the work to ConnectionTypeManager.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using static Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Services;
    using Daldevel.RemoteDesktopManager.Shared;
    using Daldevel.Utils;
    using global::RemoteDesktopManager.AddOn;
    using System;
    using System.Linq;
    using System.Text;
    
    
    public static partial class ConnectionManager
    {
        
        public static Connection CreateNewConnection(string currentGroup, String templateId, ConnectionType connectionType)
        {
            // Creation is blocked only when the manager is not ready and also not offline, so
            // offline mode may still create entries.
            if (!IsReady && !OfflineManager.IsOffline)
            {
                return null;
            }

            Connection toReturn = null;

            // An empty templateId means a plain instance of connectionType. A non-null id uses
            // that template. A null id also gives a plain instance when no templates are
            // configured; otherwise it falls through to the user's selection below.
            if (templateId == String.Empty)
            {
                toReturn = CreateConnectionInstance(connectionType, true);
            }
            else if (templateId != null)
            {
                toReturn = TemplateManager.CreateFromTemplate(templateId, true);
            }
            else if (OptionManager.Options.Templates.Count == 0)
            {
                toReturn = CreateConnectionInstance(connectionType, true);
            }

            // This fallback also runs when CreateFromTemplate returns null for a given id. A null
            // selection ends the call with null.
            if (toReturn == null)
            {
                toReturn = TemplateManager.SelectTemplate();

                if (toReturn == null)
                {
                    return null;
                }
            }

            // A group the template already set is kept; only an empty one takes the caller's
            // group.
            if (string.IsNullOrEmpty(toReturn.Group))
            {
                toReturn.Group = currentGroup;
            }

            TemplateManager.InitializeTemplateInstance(toReturn);

            return toReturn;
        }

        public static Connection CreateNewDataEntryConnection(string currentGroup)
        {
            return CreateNewConnection(currentGroup, string.Empty, ConnectionType.DataEntry);
        }
        
        /// <summary>
        /// For each entry in array order, the stamp adds its update time, else its creation time,
        /// else its ID. For example, one entry with an update time followed by one with neither
        /// gives the update time's text then the ID's text. Any change in count, order or
        /// timestamps changes the result, and a null or empty array gives an empty string.
        /// </summary>
        public static string CreateStamp(Connection[] connectionToStamps)
        {
            if (ArrayUtils.IsNullOrEmpty(connectionToStamps))
            {
                return string.Empty;
            }

            StringBuilder res = new StringBuilder();

            foreach (Connection connectionToStamp in connectionToStamps)
            {
                if (connectionToStamp.UpdateDateTime.HasValue)
                {
                    res.Append(connectionToStamp.UpdateDateTime);
                }
                else if (connectionToStamp.CreationDateTime.HasValue)
                {
                    res.Append(connectionToStamp.CreationDateTime);
                }
                else
                {
                    res.Append(connectionToStamp.ID);
                }
            }

            return res.ToString();
        }

        public static Connection CreateVirtualGroupConnection(string currentGroup)
        {
            Connection toReturn = CreateGroupConnection(currentGroup);

            if (toReturn == null)
            {
                return null;
            }

            // The name comes from FileManager.GetFileName of the group path, and Group is set to
            // the full path.
            toReturn.Name = FileManager.GetFileName(currentGroup);
            toReturn.Group = currentGroup;
            toReturn.GroupDetails.IsVirtual = true;

            return toReturn;
        }

        public static bool DeleteConnection(BaseConnectionDataSource connectionDataSource, Connection connection, ConnectionDataSourceDestination destination = ConnectionDataSourceDestination.Current)
        {
            // The offline path stamps the user and time, marks the entry Deleted and queues it for
            // the data source. It then removes the entry from the cache, disposes it and reloads
            // the view. It still returns false, so false does not mean nothing changed.
            if (OfflineManager.IsOffline)
            {
                if (!OfflineManager.AllowOfflineEdit)
                {
                    return false;
                }

                connection.UpdatedBy = SecurityManager.CurrentWindowsUserName;
                connection.UpdateDateTime = DateTime.Now;
                connection.OfflineAction = OfflineAction.Deleted;
                OfflineManager.AddOrUpdate(connection, connectionDataSource);
                connectionCache.RemoveByID(connection);
                LogManager.LogConnectionDeleted(connection);
                connection.Dispose();
                UIService.LoadAllConnectionView(true);

                return false;
            }

            if (!IsReady)
            {
                return false;
            }

            // The entry leaves the cache before the data source is asked to delete it, so a failed
            // delete below still leaves it out of the cache.
            connectionCache.RemoveByID(connection);

            // Current redirects to the private data source only when it is the current one.
            // AllPrivateFolder always uses it, and any other destination keeps the source passed
            // in.
            if (destination == ConnectionDataSourceDestination.Current)
            {
                if (PrivateConnectionManager.IsCurrent)
                {
                    connectionDataSource = PrivateConnectionManager.PrivateDataSource;
                }
            }
            else if (destination == ConnectionDataSourceDestination.AllPrivateFolder)
            {
                connectionDataSource = PrivateConnectionManager.PrivateDataSource;
            }

            if (!connectionDataSource.DeleteConnection(connection))
            {
                return false;
            }

            LogManager.LogConnectionDeleted(connection);
            connection.Dispose();

            // Batch mode skips the refresh, but the backup below still runs on every successful
            // delete.
            if (!connectionDataSource.IsInBatch)
            {
                RefreshConnections();
            }

            BackupManager.Backup(DataSource, Connections, EntryCount);

            return true;
        }
        
        public static bool DeleteConnectionShortcut(BaseConnectionDataSource connectionDataSource, Connection connection)
        {
            // This runs when the manager is ready, or when it is offline and offline edits are
            // allowed.
            if (!IsReady)
            {
                if (!OfflineManager.IsOffline)
                {
                    return false;
                }

                if (!OfflineManager.AllowOfflineEdit)
                {
                    return false;
                }
            }

            connectionCache.RemoveByID(connection);
            LogManager.LogConnectionShortcutDeleted(connection);
            // Removes the shortcut's multi-group links for GroupMain, then saves the connection
            // instead of deleting it through the data source. The method returns true whatever the
            // save does.
            GroupConnectionTypeManager.DeleteMultiGroups(connection, connection.GroupMain);
            SaveConnection(connectionDataSource, connection, null, ConnectionDataSourceDestination.Current, true);
            connection.Dispose();

            return true;
        }

        public static string[] DistinctGroupList(Connection[] items)
        {

            if (!ArrayUtils.IsNullOrEmpty(items))
            {
                // Null and empty groups are dropped, and duplicates are collapsed in order of
                // first appearance. For example, groups "A", "", "A", "B" give ["A", "B"].
                return items.Where(x => x.Group != null && x.Group != string.Empty).Select(x => x.Group).Distinct().ToArray();
            }

            return new string[0];
        }
        
        public static bool Exists(Guid id)
        {
            if (ArrayUtils.IsNullOrEmpty(ConnectionManager.Connections))
            {
                return false;
            }

            // This is a linear scan of Connections that compares IDs only.
            foreach (var sl in ConnectionManager.Connections)
            {
                if (sl.ID == id)
                {
                    return true;
                }
            }

            return false;
        }

        public static string ExtractConnectionString(Connection connection, bool applyCredentials)
        {
            DataConnectionString dccs = ExtractDataConnectionString(connection, applyCredentials);

            if (dccs != null)
            {
                return dccs.ConnectionString;
            }

            return null;
        }

        public static CredentialInfo ExtractCredentials(Connection connection, bool applyCredentials, bool resolve)
        {
            // The object cast forces a reference null check that skips any == overload on
            // Connection. Unlike the other Extract methods, this one returns an empty
            // CredentialInfo instead of null.
            if ((object)connection == null)
            {
                return new CredentialInfo();
            }

            if (connection.AllowPasswordVariable)
            {
                // The clone with AllowPasswordVariable cleared is used from here on, so the
                // caller's connection object itself is not changed.
                Connection matchingConnection = connection.Clone(true, true);
                connection = matchingConnection;
                matchingConnection.AllowPasswordVariable = false;
            }

            if (applyCredentials)
            {
                // The linked connection found by GetLinkedConnectionSafe replaces the entry. If
                // none comes back, an empty result is returned.
                connection = GetLinkedConnectionSafe(connection, false, true);

                if ((object)connection == null)
                {
                    return new CredentialInfo();
                }
            }

            return ConnectionTypeManager.GetHostCredentialInfo(connection, resolve);
        }

        public static DataConnectionString ExtractDataConnectionString(Connection connection, bool applyCredentials)
        {
            if (connection == null)
            {
                return null;
            }

            if (applyCredentials)
            {
                connection = GetLinkedConnectionSafe(connection, false, true);

                if (connection == null)
                {
                    return null;
                }
            }

            // applyCredentials is passed on again, so the type manager sees the same flag that
            // chose the linked connection.
            return ConnectionTypeManager.GetConnectionString(connection, applyCredentials);
        }

        public static DataPrivateKey ExtractDataPrivateKey(Connection connection, bool applyCredentials)
        {
            if (connection == null)
            {
                return null;
            }

            if (applyCredentials)
            {
                connection = GetLinkedConnectionSafe(connection, false, true);

                if (connection == null)
                {
                    return null;
                }
            }

            // This follows the same pattern as ExtractDataConnectionString, ending with the type
            // manager's private key lookup.
            return ConnectionTypeManager.GetPrivateKey(connection, applyCredentials);
        }
    }
}
