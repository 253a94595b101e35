/*
 * Keeps an in-memory cache of the current data source's private vault entries, loads it on demand
 * through a private vault data source created for each data source ID, and exposes filtered views,
 * lookups and per-type counts over it. The static constructor builds the cache and the ID-keyed
 * table and hooks the data source change and offline saving events. Refresh logs in when needed,
 * fetches the entries, marks them and their direct children private, stores them and recomputes
 * the counts. Reset empties the cache and marks it unloaded, so the next Connections read or
 * lookup loads again. Raw private content is read and saved through the main data source's
 * security object, with OfflineManager keeping a local copy tagged by a cache ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using Image = Daldevel.Drawing.Image;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PrivateConnectionManager
    {
        public const string GroupPrefix = "(PrivateVault)\\";

        /// <summary>
        /// Shared by every member: Connections holds the loaded top-level entries, while
        /// PersonalConnections is what the counts and Contacts enumerate.
        /// </summary>
        private static readonly ConnectionManager.ConnectionCacheClass connectionCache;
        /// <summary>
        /// Maps a data source ID to its private vault data source; PrivateDataSource adds entries
        /// lazily, and RemoveDataSource and ClearDataSources drop them.
        /// </summary>
        private static readonly Hashtable privateDataSources;

        /// <summary>
        /// Filled on the first read of RepositoryImage and reused after that.
        /// </summary>
        private static Image repositoryImage;

        /// <summary>
        /// Runs once before the class is first used, so every data source change triggers Reset and
        /// every offline save reaches OnOfflineSaving.
        /// </summary>
        static PrivateConnectionManager()
        {
            connectionCache = new ConnectionManager.ConnectionCacheClass();
            privateDataSources = new Hashtable();

            OfflineManager.Saving += OnOfflineSaving;
            DataSourceManager.DataSourceChanged += OnDataSourceChanged;
        }

        #region properties

        /// <summary>
        /// Any exception from the cache or the type check is logged and turned into an empty array,
        /// so callers never see it thrown.
        /// </summary>
        public static Connection[] Contacts
        {
            get
            {
                try
                {
                    return connectionCache.PersonalConnections
                              .Where(connection => ConnectionDefinitionManager.IsContactType(connection, true)).ToArray();
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e, false);
                    return new Connection[] { };
                }
            }
        }

        /// <summary>
        /// Reads the cache without loading it, covers top-level entries and their direct children,
        /// and leaves out shared templates.
        /// </summary>
        public static Connection[] CreditCardDataEntries
        {
            get
            {
                try
                {
                    return ConnectionWithSubConnections.Where(connection =>
                                                                  !connection.SharedTemplate && connection.ConnectionType == ConnectionType.DataEntry && connection
                                                                      .DataEntry.HasType(DataEntryConnectionType.CreditCard)).ToArray();
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e, false);
                    return new Connection[] { };
                }
            }
        }

        /// <summary>
        /// The outer parentheses make the shared-template exclusion apply to both cases:
        /// default-type credentials, and data entries of credential type.
        /// </summary>
        public static Connection[] DefaultCredentialsAndCredentialDataEntries
        {
            get
            {
                try
                {
                    return ConnectionWithSubConnections.Where(connection =>
                                                                  !connection.SharedTemplate && (connection.ConnectionType == ConnectionType.Credential && connection
                                                                      .Credentials.CredentialType == CredentialResolverConnectionType.Default ||
                                                                  connection.ConnectionType == ConnectionType.DataEntry && connection.DataEntry
                                                                      .HasType(DataEntryConnectionType.Credential))).ToArray();
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e, false);
                    return new Connection[] { };
                }
            }
        }

        /// <summary>
        /// Only the in-memory cache changes; nothing is written to the data source. The counts are
        /// recomputed so they include the new entry.
        /// </summary>
        public static void AddConnection(Connection connection)
        {
            connectionCache.AddConnection(connection);
            UpdateCounts();
        }

        public static void Refresh()
        {
            // By operator precedence the code empties the cache when private vaults are
            // unsupported, or when the manager is neither ready nor offline. IsLoaded is left as
            // it was on this path, so Connections calls Refresh again on its next read.
            if (!IsSupported || !ConnectionManager.IsReady && !OfflineService.IsOffline)
            {
                connectionCache.Clear();
                UpdateCounts();
                return;
            }

            using (var stackWatcher = DebugStopwatchManager.Create("PrivateConnectionCore.Refresh", true, ProfilerLevel.High))
            {
                try
                {
                    // Returning here still runs the finally block, so IsLoaded becomes true and
                    // the counts are recomputed, while the cache keeps its earlier content.
                    if (PrivateDataSource == null || !PrivateDataSource.HasSessionChanged())
                        return;

                    // Cleared before the login attempt. If login or fetching then fails, the cache
                    // stays empty instead of holding entries from an earlier session.
                    connectionCache.Clear();

                    // Try login if data source is not logged
                    try
                    {
                        if (!PrivateDataSource.IsLogged)
                        {
                            // Only one login attempt is made. If it does not succeed, the method
                            // returns with an empty cache that is still marked loaded.
                            PrivateDataSource.Login();

                            if (!PrivateDataSource.IsLogged)
                                return;
                        }

                        var connections = PrivateDataSource.GetConnections();

                        // A null or empty result returns early, leaving the cache cleared and
                        // skipping the image loading below.
                        if (ArrayUtils.IsNullOrEmpty(connections)) return;
                        foreach (var connection in connections)
                        {
                            // Only top-level entries and their direct children get the flag.
                            // Deeper descendants are left unchanged.
                            connection.IsPrivate = true;

                            if (connection.Children != null)
                            {
                                var children = connection.Children;
                                for (int index = 0; index < children.Length; index++)
                                {
                                    children[index].IsPrivate = true;
                                }
                            }
                        }

                        connectionCache.Connections = connections;
                    }
                    catch (Exception e)
                    {
                        LogManager.LogDebug(e, false);

                        // Marking the source as not logged in after a user cancel makes a later
                        // Refresh try Login again.
                        if (e is UserCancelConnectionException)
                            PrivateDataSource.IsLogged = false;
                    }

                    // Also runs after a caught exception. In that case the cache was cleared above
                    // and never reassigned.
                    ImageManager.LoadConnectionImagesAddHoc(connectionCache.Connections);
                }
                finally
                {
                    // Every path that gets past the support check ends here, failures included, so
                    // no reload is attempted until Reset clears IsLoaded.
                    IsLoaded = true;
                    UpdateCounts();
                }
            }
        }

        /// <summary>
        /// Only the data source entry is dropped. The cache and IsLoaded are not touched.
        /// </summary>
        public static void RemoveDataSource(string dataSourceID)
        {
            if (privateDataSources.Contains(dataSourceID))
                privateDataSources.Remove(dataSourceID);
        }

        /// <summary>
        /// Returns an empty array when unsupported. Otherwise the first read after Reset triggers
        /// Refresh, and later reads return the cache as it is.
        /// </summary>
        public static Connection[] Connections
        {
            get
            {
                if (!IsSupported)
                {
                    return new Connection[] { };
                }
                if (!IsLoaded)
                    Refresh();

                connectionCache.SkipRefreshCheck = false;

                return connectionCache.Connections;
            }
        }

        /// <summary>
        /// Reads the cache directly, with no support check and no loading, so it is empty until
        /// something has refreshed it.
        /// </summary>
        public static Connection[] ConnectionsCache => connectionCache.Connections;

        /// <summary>
        /// Goes through Connections, so it may trigger a load. An entry with zero or one group is
        /// kept as is; one with several groups is replaced by the entries GetProcessedMultiGroups
        /// produces for it.
        /// </summary>
        public static Connection[] ConnectionsWithMultiGroups
        {
            get
            {
                var ret = new List<Connection>();
                var connections = Connections;
                for (var i = 0; i < connections.Length; i++)
                {
                    var connection = connections[i];
                    if (connection.Groups.Length <= 1)
                        ret.Add(connection);
                    else
                    {
                        var multiGroups = ConnectionManager.GetProcessedMultiGroups(new[] { connection });
                        ret.AddRange(multiGroups);
                    }
                }

                return ret.ToArray();
            }
        }

        /// <summary>
        /// Flattens the cache one level without loading it. For example, two top-level entries, one
        /// of them with three children, give five entries: parents first, then the children.
        /// </summary>
        public static Connection[] ConnectionWithSubConnections
        {
            get
            {
                var enumerable = new List<Connection>();

                var selectedConnections = ConnectionsCache;
                enumerable.AddRange(selectedConnections);

                foreach (var connection in selectedConnections.Where(c => c.Children.Length > 0))
                {
                    enumerable.AddRange(connection.Children);
                }

                return enumerable.ToArray();
            }
        }

        public static int ContactCount
        {
            get;
            private set;
        }

        public static int CredentialCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike DefaultCredentialsAndCredentialDataEntries, this keeps shared templates and
        /// credentials of every credential type.
        /// </summary>
        public static Connection[] CredentialsAndCredentialDataEntries
        {
            get
            {
                if (!IsSupported)
                {
                    return new Connection[] { };
                }
                {
                    var connections = ConnectionWithSubConnections;
                    return connections.Where(connection =>
                                                 connection.ConnectionType == ConnectionType.Credential ||
                                                 connection.ConnectionType == ConnectionType.DataEntry && connection.DataEntry
                                                     .HasType(DataEntryConnectionType.Credential)).ToArray();
                }
            }
        }

        public static int DataEntryCount
        {
            get;
            private set;
        }

        public static int DocumentCount
        {
            get;
            private set;
        }

        /// <summary>
        /// ItemCount, GroupCount and SessionScriptToolCount are not part of the sum, and children
        /// are added through SubConnectionCount. For example, two sessions, one group and one
        /// credential with three children give 2 + 1 + 3 = 6.
        /// </summary>
        public static int EntryCount => SessionCount + DataEntryCount + CredentialCount + SubConnectionCount + DocumentCount + ContactCount;

        public static int GroupCount
        {
            get;
            private set;
        }

        /// <summary>
        /// True only while the personal vault view is shown and the vault is not disabled in the
        /// data source settings.
        /// </summary>
        public static bool IsCurrent => DataSourceManager.DataSourceSettings != null &&
                                        !DataSourceManager.DataSourceSettings.DisablePrivateVault &&
                                        UIService.ViewMode == ViewMode.PersonalVault;

        public static bool IsLoaded
        {
            get;
            private set;
        }

        /// <summary>
        /// Counts as read-only when there is no private data source at all.
        /// </summary>
        public static bool IsReadOnly => PrivateDataSource == null || PrivateDataSource.IsReadOnly;

        /// <summary>
        /// Reading PrivateDataSource can create and store the private source for the current ID as
        /// a side effect.
        /// </summary>
        public static bool IsReady
        {
            get
            {
                BaseConnectionDataSource dataSource = PrivateDataSource;
                if (dataSource == null)
                {
                    return false;
                }

                if (!ConnectionManager.IsReady)
                {
                    return false;
                }

                // For the online drive source, the logged-in state comes from the main data source
                // when that one is an RDMO source, and from the drive source otherwise. Any other
                // source type is ready as soon as ConnectionManager is.
                if (PrivateDataSource is DaldevelOnlineDriveConnectionDataSource ddd)
                {
                    if (DataSourceManager.DataSource is RDMOConnectionDataSource)
                    {
                        return DataSourceManager.DataSource.IsLogged;
                    }

                    return ddd.IsLogged;
                }

                return true;
            }
        }

        /// <summary>
        /// Needs a main data source, the private vault not disabled in its settings, and the
        /// source's security reporting support.
        /// </summary>
        public static bool IsSupported
        {
            get
            {
                if (DataSourceManager.DataSource == null)
                {
                    return false;
                }

                if (DataSourceManager.DataSourceSettings.DisablePrivateVault)
                {
                    return false;
                }

                return DataSourceManager.DataSource.Security.IsPrivateVaultSupported;
            }
        }

        public static int ItemCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates the private source once per data source ID. Because a Hashtable accepts null
        /// values, a null from CreatePrivateVaultDataSource is stored and returned on later calls
        /// without a retry, and a null ID makes Contains throw ArgumentNullException.
        /// </summary>
        public static BaseConnectionDataSource PrivateDataSource
        {
            get
            {
                if (!privateDataSources.Contains(DataSourceManager.DataSourceID))
                    privateDataSources[DataSourceManager.DataSourceID] = DataSourceManager.DataSource.CreatePrivateVaultDataSource();

                return privateDataSources[DataSourceManager.DataSourceID] as BaseConnectionDataSource;
            }
        }

        /// <summary>
        /// The ?? assignment caches the first non-null image. A null result is requested again on
        /// the next read.
        /// </summary>
        public static Image RepositoryImage => repositoryImage ?? (repositoryImage = BusinessManager.ImageService.GetRepositoryPrivateVaultImage("personalsettings24"));

        public static int SessionCount
        {
            get;
            private set;
        }

        public static int SessionScriptToolCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Top-level session script tools only, shared templates excluded. Reading Connections may
        /// load the cache.
        /// </summary>
        public static Connection[] SessionTools
        {
            get
            {
                if (!IsSupported)
                {
                    return new Connection[] { };
                }

                var connections = Connections;
                return connections.Where(c => c.ConnectionType == ConnectionType.SessionScriptTool && !c.SharedTemplate).ToArray();
            }
        }

        public static int SubConnectionCount
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Every private source is recreated on its next PrivateDataSource read. The cache and
        /// IsLoaded stay as they are.
        /// </summary>
        public static void ClearDataSources()
        {
            privateDataSources.Clear();
        }

        /// <summary>
        /// Keeps entries with no group, or whose group is GroupMain or lies below it. Appending a
        /// backslash to both avoids partial name matches: with GroupMain "Servers", the group
        /// "Servers\Web" gives "Servers\Web\", which starts with "Servers\" and is kept, while
        /// "ServersOld\" is dropped.
        /// </summary>
        public static Connection[] ConnectionsNoMultiGroup()
        {
            var ret = new List<Connection>();
            ret.AddRange(Connections.Where(c => string.IsNullOrEmpty(c.Group) || (c.Group + "\\").StartsWith(c.GroupMain + "\\")));
            return ret.ToArray();
        }

        /// <summary>
        /// A null or malformed GUID string ends in the catch and yields null. So does any other
        /// exception raised by the lookup.
        /// </summary>
        public static Connection FindConnection(string connectionId)
        {
            if (!IsSupported) return null;

            try
            {
                return FindConnection(new Guid(connectionId));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Loads first if needed, then returns the first match in cache order. The groupMain filter
        /// applies only to top-level entries; direct children match on ID alone.
        /// </summary>
        public static Connection FindConnection(Guid connectionId, string groupMain = null)
        {
            if (!IsSupported) return null;

            if (IsLoaded)
            {
                foreach (var connection in ConnectionsCache)
                {
                    if (connection.ID == connectionId && (groupMain == null || connection.GroupMain == groupMain))
                    {
                        return connection;
                    }
                    foreach (var subConnection in connection.Children)
                    {
                        if (subConnection.ID == connectionId)
                        {
                            return subConnection;
                        }
                    }
                }
            }
            else
            {
                Refresh();
                foreach (var connection in ConnectionsCache)
                {
                    if (connection.ID == connectionId && (groupMain == null || connection.GroupMain == groupMain))
                    {
                        return connection;
                    }
                    foreach (var subConnection in connection.Children)
                    {
                        if (subConnection.ID == connectionId)
                        {
                            return subConnection;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks only at group entries whose GroupMain equals the name exactly. An empty cache
        /// returns null even when allowNull is false; otherwise a miss with allowNull false yields
        /// a virtual group connection.
        /// </summary>
        public static Connection FindConnectionGroup(string groupName, bool allowNull = true)
        {
            if (!IsSupported) return null;
            if (ArrayUtils.IsNullOrEmpty(ConnectionsCache))
            {
                return null;
            }

            foreach (var connection in ConnectionsCache)
            {
                Connection current = connection;

                if (current == null || current.ConnectionType != ConnectionType.Group)
                {
                    continue;
                }

                if (current.GroupMain == groupName)
                {
                    return current;
                }
            }

            if (allowNull)
            {
                return null;
            }

            return ConnectionManager.CreateVirtualGroupConnection(groupName);
        }

        /// <summary>
        /// Returns null when unsupported but an empty array when the cache is empty, so callers
        /// must handle both.
        /// </summary>
        public static Connection[] FindConnectionGroups(string groupName)
        {
            if (!IsSupported) return null;

            Connection[] connections = ConnectionsCache;

            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return new Connection[] { };
            }

            var ret = new List<Connection>();
            for (int index = 0; index < connections.Length; index++)
            {
                var connection = connections[index];
                if (connection == null || connection.ConnectionType != ConnectionType.Group)
                {
                    continue;
                }

                if (connection.GroupMain == groupName)
                {
                    ret.Add(connection);
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Matching ignores case through ToLowerInvariant, and a null name is compared as empty. A
        /// miss returns the empty GUID as a string, whereas an unsupported vault returns null.
        /// </summary>
        public static string FindConnectionIDByName(string name, bool checkGlobalAvailability)
        {
            if (!IsSupported) return null;

            if (IsLoaded)
            {
                name = name ?? string.Empty;
                Connection[] connections = ConnectionsCache;
                foreach (var connection in connections)
                {
                    if (connection.Name.ToLowerInvariant() == name.ToLowerInvariant())
                        return connection.ID.ToString();
                    foreach (var subConnection in connection.Children)
                    {
                        if (subConnection.Name.ToLowerInvariant() == name.ToLowerInvariant())
                            return subConnection.ID.ToString();
                    }
                }

            }
            else
            {
                Refresh();
                name = name ?? string.Empty;
                Connection[] connections = ConnectionsCache;
                foreach (var connection in connections)
                {
                    if (connection.Name.ToLowerInvariant() == name.ToLowerInvariant())
                        return connection.ID.ToString();
                    foreach (var subConnection in connection.Children)
                    {
                        if (subConnection.Name.ToLowerInvariant() == name.ToLowerInvariant())
                            return subConnection.ID.ToString();
                    }
                }
            }

            return Guid.Empty.ToString();
        }

        /// <summary>
        /// Has no support check and reads the cache as it is. An empty groupName returns the whole
        /// cache. Otherwise the group and its descendants match: "Web" selects "Web" and "Web\Prod"
        /// but not "WebOld".
        /// </summary>
        public static Connection[] FindConnectionsInGroup(string groupName)
        {
            var con = ConnectionsCache;

            if (ArrayUtils.IsNullOrEmpty(con))
            {
                return new Connection[] { };
            }


            if (string.IsNullOrEmpty(groupName))
            {
                return con;
            }

            return con.Where(c => c.GroupMain != null && (c.GroupMain == groupName || c.GroupMain.StartsWith(groupName + "\\"))).ToArray();
        }

        /// <summary>
        /// Offline, the locally stored ID is returned; online, the main data source's security
        /// object is asked.
        /// </summary>
        public static string GetPrivateConnectionCacheID()
        {
            if (OfflineManager.IsOffline)
            {
                return OfflineManager.PrivateConnectionCacheID;
            }

            return DataSourceManager.DataSource.Security.GetPrivateConnectionCacheID();
        }

        /// <summary>
        /// Unlike PrivateDataSource, a missing ID gives null and nothing is created.
        /// </summary>
        public static BaseConnectionDataSource GetPrivateDataSource(string dataSourceID)
        {
            return privateDataSources.Contains(dataSourceID) ? privateDataSources[dataSourceID] as BaseConnectionDataSource : null;
        }

        /// <summary>
        /// Compares IDs against top-level cached entries only, so a child entry is not recognised
        /// here.
        /// </summary>
        public static bool IsPrivateConnection(Connection connection)
        {
            if (connection == null) return false;

            Connection[] connections = ConnectionsCache;
            foreach (Connection conn in connections)
            {
                if (conn.ID == connection.ID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The order of checks matters. Offline, the stored copy is returned. When offline reading
        /// is not allowed, the content is fetched without being stored. Otherwise a matching cache
        /// ID returns the stored copy, or null when nullIfNotChanged is set, and a different ID
        /// fetches the content and stores it under the given ID.
        /// </summary>
        public static string LoadConnectionContent(string cacheID, bool nullIfNotChanged = false)
        {

            if (OfflineManager.IsOffline)
            {
                return OfflineManager.PrivateConnections;
            }

            if (!OfflineManager.AllowOffline(OfflineMode.Read))
            {
                return DataSourceManager.DataSource.Security.GetPrivateConnections();
            }

            string id = OfflineManager.PrivateConnectionCacheID;
            if (OfflineManager.CompareCacheID(cacheID, id))
            {
                if (nullIfNotChanged)
                    return null;

                return OfflineManager.PrivateConnections;
            }

            string ret = DataSourceManager.DataSource.Security.GetPrivateConnections();
            OfflineManager.SetPrivateConnections(ret, cacheID);

            return ret;
        }

        /// <summary>
        /// Reset the data source so during the next call to a function this class, it will load from its source again.
        /// </summary>
        public static void Reset()
        {
            connectionCache.Clear();

            // Reading PrivateDataSource here can create the private source for the current ID if
            // none exists yet.
            if (PrivateDataSource != null)
                PrivateDataSource.ConnectionCacheID = string.Empty;

            IsLoaded = false;

            UpdateCounts();
        }

        /// <summary>
        /// Online, the content is saved through the security object first. In both modes the local
        /// copy is then replaced under the current cache ID.
        /// </summary>
        public static void SaveConnectionContent(string content)
        {
            if (!IsSupported) return;

            if (!OfflineManager.IsOffline)
            {
                DataSourceManager.DataSource.Security.SavePersonalConnections(content);
            }

            OfflineManager.SetPrivateConnections(content, GetPrivateConnectionCacheID());
        }

        #region private functions

        private static void OnDataSourceChanged(object sender, EventArgs e)
        {
            Reset();
        }

        /// <summary>
        /// Acts only when private vaults are supported and the manager is offline. The content
        /// returned by LoadConnectionContent is not used here.
        /// </summary>
        private static void OnOfflineSaving(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource)
        {
            using (var stackWatcher = DebugStopwatchManager.Create("PrivateConnectionCore.OfflineCacheSaved", true, ProfilerLevel.High))
            {
                if (!IsSupported) return;
                if (!OfflineManager.IsOffline) return;

                LoadConnectionContent(GetPrivateConnectionCacheID(), true);
            }
        }

        /// <summary>
        /// Resets every count, then walks PersonalConnections, skipping nulls. Each entry adds one
        /// to ItemCount and the number of its children to SubConnectionCount.
        /// </summary>
        private static void UpdateCounts()
        {
            SessionCount = 0;
            SessionScriptToolCount = 0;
            ItemCount = 0;
            CredentialCount = 0;
            GroupCount = 0;
            DataEntryCount = 0;
            DocumentCount = 0;
            ContactCount = 0;

            SubConnectionCount = 0;

            foreach (var connection in connectionCache.PersonalConnections)
            {
                if (connection == null)
                {
                    continue;
                }

                SubConnectionCount += connection.Children.Length;
                ItemCount++;

                // The checks run in a fixed order and the first match wins, so an entry lands in
                // at most one type count. An entry that is both a group and a credential counts
                // only as a group.
                if (ConnectionDefinitionManager.IsGroupType(connection, true))
                {
                    GroupCount++;
                }
                else if (ConnectionDefinitionManager.IsCredentialType(connection, true))
                {
                    CredentialCount++;
                }
                else if (ConnectionDefinitionManager.IsDataEntryType(connection, true))
                {
                    DataEntryCount++;
                }
                else if (ConnectionDefinitionManager.IsSessionType(connection, true))
                {
                    SessionCount++;
                }
                else if (ConnectionDefinitionManager.IsSessionScriptToolType(connection, true))
                {
                    SessionScriptToolCount++;
                }
                else if (ConnectionDefinitionManager.IsDocumentType(connection, true))
                {
                    DocumentCount++;
                }
                else if (ConnectionDefinitionManager.IsContactType(connection, true))
                {
                    ContactCount++;
                }
            }
        }

        #endregion
    }
}
