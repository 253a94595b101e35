using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The state of <see cref="ConnectionManager"/> that its pieces share (the connection cache, the loaded data source, the
    /// group caches, the counts) and the helpers they call.
    /// </summary>
    public static partial class ConnectionManager
    {
        private const int MinimumAutoRefreshInterval = 30000;

        #region State

        /// <summary>
        /// The cache of the entries of the current data source.
        /// </summary>
        private static DelayedLoadDataBinding connectionCache;

        /// <summary>
        /// Group entries found by name (weak references).
        /// </summary>
        private static Dictionary<string, WeakReference> groupsByName;

        /// <summary>
        /// Refreshes the current data source when it asks for an automatic refresh.
        /// </summary>
        private static System.Timers.Timer autoRefreshTimer;

        /// <summary>
        /// Virtual group entries made for a group name (weak references).
        /// </summary>
        private static Dictionary<string, WeakReference> virtualGroupsByName;

        private static BaseConnectionDataSource dataSource;

        /// <summary>
        /// The virtual group that stands for the root.
        /// </summary>
        private static Connection rootVirtualGroup;

        private static int sessionCount;

        private static int sessionScriptToolCount;

        private static int subConnectionCount;

        /// <summary>
        /// Data sources registered for a refresh, and whether they still have to be loaded.
        /// </summary>
        private static Dictionary<BaseConnectionDataSource, bool> dataSourcesToRefresh;

        private static bool refreshingConnections;

        /// <summary>
        /// The ID of the data source whose entries are loaded.
        /// </summary>
        private static string loadedDataSourceID;

        /// <summary>
        /// The repository whose entries are loaded.
        /// </summary>
        private static string loadedRepositoryID;

        private static string Host => UIResources.lblHost;

        public static DataSourceSaveMode SaveMode => OfflineManager.IsOffline ? DataSourceSaveMode.Offline : DataSourceSaveMode.Connections;

        #endregion

        #region Loading

        public static void LoadConnections(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            if (OfflineManager.IsOffline)
            {
                LoadOfflineConnections(dataSource, true);
                return;
            }

            OpenDataSource(dataSource, true);
        }

        /// <summary>
        /// Loads the entries of the current data source from its offline copy.
        /// </summary>
        private static void LoadConnections(bool reload)
        {
            LoadOfflineConnections(DataSource, reload);
        }

        public static bool RefreshConnections()
        {
            var dataSource = DataSource;
            if (dataSource == null || !IsReady || OfflineManager.IsOffline)
            {
                return false;
            }

            RefreshingConnections = true;
            try
            {
                ProcessOfflineChanges(GetOfflineChanges(dataSource));

                bool sessionChanged = CheckSessionChanged(dataSource);
                bool securityChanged = CheckSecurityChanged(dataSource);
                if (!sessionChanged && !securityChanged)
                {
                    ProcessOverriddenDataSourceConnections(dataSource);
                    return false;
                }

                loadedDataSourceID = null;
                OpenDataSource(dataSource, true);
                return true;
            }
            finally
            {
                RefreshingConnections = false;
                RaisePendingChange();
            }
        }

        private static void RefreshDataSource(BaseConnectionDataSource dataSource)
        {
            RefreshDataSource(dataSource, false);
        }

        private static void RefreshDataSource(BaseConnectionDataSource dataSource, bool force)
        {
            if (dataSource == null)
            {
                return;
            }

            if (OfflineManager.IsOffline)
            {
                LoadOfflineConnections(dataSource, true);
                RaisePendingChange();
                return;
            }

            if (!force && dataSource == DataSource)
            {
                RefreshConnections();
                return;
            }

            loadedDataSourceID = null;
            OpenDataSource(dataSource, true);
        }

        public static void RegisterDataSource(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            SetDataSourceItemAsVerified(dataSource, true);

            autoRefreshTimer.Elapsed -= DataSourceRefreshTimer_Tick;
            autoRefreshTimer.Elapsed += DataSourceRefreshTimer_Tick;
            autoRefreshTimer.Interval = Math.Max(MinimumAutoRefreshInterval, dataSource.AutoRefreshInterval);
            autoRefreshTimer.Enabled = dataSource.IsAutoRefreshSupported;
        }

        public static void UnregisterDataSource(BaseConnectionDataSource dataSource)
        {
            autoRefreshTimer.Enabled = false;

            if (dataSource == null)
            {
                return;
            }

            dataSourcesToRefresh.Remove(dataSource);
            if (string.Equals(loadedDataSourceID, dataSource.ID.ToString(), StringComparison.Ordinal))
            {
                loadedDataSourceID = null;
            }
        }

        /// <summary>
        /// Loads the entries the data source sent with the intelligent cache: each one is cached, replaced, closed or
        /// removed as its <see cref="IntelligentCacheAction"/> says.
        /// </summary>
        private static void LoadCachedConnections(BaseConnectionDataSource dataSource, Connection[] connections, bool mergeOfflineChanges)
        {
            if (connections != null)
            {
                foreach (var connection in connections)
                {
                    UpdateConnectionCache(connection, mergeOfflineChanges);
                }
            }

            Sort(connectionCache.ConnectionCache);
            SetLoaded(dataSource);
            RaisePendingChange();
        }

        /// <summary>
        /// Loads all the entries of a data source that does not cache them.
        /// </summary>
        private static void LoadAllConnections(BaseConnectionDataSource dataSource, Connection[] connections)
        {
            connectionCache.Clear();
            PopulateDataSource();
            DataSource_FillCallback(dataSource, FilterConnections(connections));
            Sort(connectionCache.ConnectionCache);
            SetLoaded(dataSource);
            RaisePendingChange();
        }

        private static void SetLoaded(BaseConnectionDataSource dataSource)
        {
            loadedDataSourceID = dataSource.ID.ToString();
            loadedRepositoryID = dataSource.RepositoryID;
        }

        private static void AddConnectionInternal(Connection connection, bool isMainGroup)
        {
            if (connection == null)
            {
                return;
            }

            connectionCache.Add(connection);
            OfflineManager.Merge(connection, null);

            if (isMainGroup && ConnectionDefinitionManager.IsGroupType(connection, false))
            {
                CacheConnection(groupsByName, connection.GroupMain, connection);
            }
        }

        /// <summary>
        /// Checks that entries can be loaded at all: the application registration is ready and there is a data source.
        /// </summary>
        private static bool CanLoadConnections()
        {
            return RegistrationManager.IsReady && DataSource != null;
        }

        private static void DataSourceProxy(BaseConnectionDataSource dataSource, Action<BaseConnectionDataSource> action)
        {
            if (dataSource == null || action == null)
            {
                return;
            }

            action(dataSource);
        }

        private static void RaiseOnBeforeRestoreConnections(object sender, bool partial, string source, Connection[] connections)
        {
            LogManager.LogInfo(string.Format("Restoring {0} entries", connections == null ? 0 : connections.Length));
            IsReady = false;
        }

        private static void RaiseOnAfterRestoreConnections(object sender, bool partial, string source, Connection[] connections)
        {
            connectionCache.Clear();
            PopulateDataSource();
            RefreshDataSource(DataSource, true);
        }

        #endregion

        #region Filtering

        /// <summary>
        /// Leaves out the empty slots and the entries the data source asked to remove from the cache.
        /// </summary>
        private static Connection[] RemoveCacheRemovals(Connection[] connections)
        {
            return connections.Where(c => c != null && c.IntelligentCacheAction != IntelligentCacheAction.RemoveFromCache).ToArray();
        }

        private static Connection[] GetProcessedMultiGroupsNew(IEnumerable<Connection> connections)
        {
            return ExpandGroups(connections);
        }

        private static bool FilterListWithConnectionSecurityPrivileges(Connection connection, Guid[] userGroupInfos, bool offline)
        {
            if (connection == null)
            {
                return false;
            }

            return string.IsNullOrEmpty(connection.SecurityGroup) || SecurityManager.HasAccess(connection.SecurityGroup, userGroupInfos);
        }

        /// <summary>
        /// Removes a secured folder and every entry under it from the list.
        /// </summary>
        private static void RemoveFromListAndChildren(Connection connection, List<Connection> connections, bool keepConnection)
        {
            if (connection == null || connections == null)
            {
                return;
            }

            string path = connection.GroupMain ?? string.Empty;
            string prefix = path + @"\";

            connections.RemoveAll(c => c != null && (IsSameEntry(c, connection) ? !keepConnection : IsUnder(c, path, prefix)));
        }

        private static bool IsSameEntry(Connection c, Connection connection)
        {
            return c == connection || c.ID == connection.ID;
        }

        private static bool IsUnder(Connection c, string path, string prefix)
        {
            string group = c.GroupMain ?? string.Empty;
            return string.Equals(group, path, StringComparison.OrdinalIgnoreCase) || group.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsGroupFilterEntry(Connection connection)
        {
            return connection != null && ConnectionDefinitionManager.IsGroupType(connection, false);
        }

        /// <summary>
        /// Only the copies of an entry filed under several folders can be duplicates.
        /// </summary>
        private static bool IsDuplicateCandidate(Connection connection)
        {
            return connection != null && connection.Groups.Length > 1;
        }

        private static string GetDuplicateKey(Connection connection)
        {
            return connection.ID.ToString() + "|" + (connection.GroupMain ?? string.Empty).ToUpperInvariant();
        }

        /// <summary>
        /// Every copy of an entry in the same folder but the first.
        /// </summary>
        private static IEnumerable<Connection> SelectDuplicates(IGrouping<string, Connection> copies)
        {
            return copies.Skip(1);
        }

        private static void LogDuplicate(Connection connection)
        {
            LogManager.LogDebug(string.Format("Duplicate entry left out: {0} in {1}", connection.Name, connection.GroupMain), DebugLevel.Connection, false);
        }

        private static Connection[] GetConnectionsWithSubConnections(Connection[] connections)
        {
            if (connections == null)
            {
                return null;
            }

            var result = new List<Connection>();
            foreach (var connection in connections.Where(c => c != null))
            {
                result.Add(connection);
                result.AddRange(connection.Children);
            }

            return result.ToArray();
        }

        private static Connection[] DecodeHistoricalCustomBlobFields(Connection[] connections, bool offline)
        {
            return connections == null ? null : connections.Where(c => c != null).ToArray();
        }

        #endregion

        #region Cache

        private static void CacheConnection(Dictionary<string, WeakReference> cache, string key, Connection connection)
        {
            if (key == null)
            {
                return;
            }

            SetCachedConnection(cache, key, connection);
        }

        /// <summary>
        /// Puts a folder entry read again from the data source in the cache, in place of its older copies.
        /// </summary>
        private static void ReplaceCachedGroup(Connection connection, ConnectionCacheView cache, bool resetGroupCaches)
        {
            cache.RemoveAll(c => c.ID == connection.ID);
            cache.Add(connection);

            if (resetGroupCaches)
            {
                PopulateDataSource();
            }
        }

        /// <summary>
        /// Whether a change of the entry concerns the given entries (or is forced).
        /// </summary>
        private static bool ConcernsConnections(Connection connection, List<Connection> connections, bool force)
        {
            if (force)
            {
                return true;
            }

            return connection != null && connections != null && connections.Any(cached => cached.ID == connection.ID);
        }

        #endregion

        #region Saving

        /// <summary>
        /// Writes an entry that was added or changed to its data source, or to the offline copy while offline.
        /// </summary>
        private static void ConnectionChanged(Connection connection, Connection original, BaseConnectionDataSource dataSource)
        {
            if (connection == null)
            {
                return;
            }

            if (OfflineManager.IsOffline)
            {
                Upsert(dataSource ?? DataSource, connection, false);
            }
            else
            {
                SaveConnection(connection, original, dataSource);
            }

            RaisePendingChange();
        }

        private static void SaveConnectionOffline(BaseConnectionDataSource dataSource, Connection connection, bool refreshTree)
        {
            Upsert(dataSource, connection, refreshTree);
        }

        private static bool OpenEmbeddedDataHandler(Connection connection, EmbeddedDataInfo embeddedDataInfo, BaseConnectionDataSource dataSource)
        {
            return LogAttachment(connection, embeddedDataInfo, dataSource);
        }

        private static void SaveEmbeddedConnection(Connection connection, EmbeddedDataInfo embeddedDataInfo, BaseConnectionDataSource dataSource)
        {
            LogAttachment(connection, embeddedDataInfo, dataSource);
        }

        private static void UpdateEmbeddedData(Connection connection, EmbeddedDataInfo embeddedDataInfo, BaseConnectionDataSource dataSource)
        {
            LogAttachment(connection, embeddedDataInfo, dataSource);
        }

        /// <summary>
        /// A folder that changes changes what its entries inherit: the folder caches are made again.
        /// </summary>
        private static void ApplyGroupsGenericInheritanceChange(BaseConnectionDataSource dataSource, Connection connection)
        {
            if (connection != null && ConnectionDefinitionManager.IsGroupType(connection, false))
            {
                PopulateDataSource();
            }
        }

        private static bool HasSecurityPrivilegeChanged(Connection connection, Connection originalConnection)
        {
            return HasPermissionStampChanged(originalConnection, connection);
        }

        private static bool HasDirectorySecurityChanged(Connection connection, Connection originalConnection)
        {
            return originalConnection != null
                && ConnectionDefinitionManager.IsGroupType(connection, false)
                && !string.Equals(connection.SecurityGroup, originalConnection.SecurityGroup, StringComparison.OrdinalIgnoreCase);
        }

        private static void LogManagerSaveConnectionResult(SaveConnectionLogResult result, Connection connection)
        {
            switch (result)
            {
                case SaveConnectionLogResult.None:
                    return;
                case SaveConnectionLogResult.FailureGeneric:
                    LogManager.LogSilentError(string.Format("Unable to save the entry {0}", connection.Name));
                    return;
                case SaveConnectionLogResult.Added:
                    LogManager.LogConnectionAdded(connection);
                    break;
                case SaveConnectionLogResult.SuccessDirectorySecurity:
                    LogManager.LogConnectionEdited(connection);
                    LogManager.LogConnectionPermissionsChanged(connection);
                    break;
                default:
                    LogManager.LogConnectionEdited(connection);
                    if (connection.PermissionChanged)
                    {
                        LogManager.LogConnectionPermissionsChanged(connection);
                    }

                    break;
            }

            MRUConnectionManager.Add(connection);
        }

        /// <summary>
        /// Offline changes made while the data source could not be reached are sent once it can be.
        /// </summary>
        private static void CheckConflicts()
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            ProcessOfflineChanges(GetOfflineChanges(DataSource));
        }

        private static void OnPropertyChanged()
        {
            InvokeConnectionChanged();
        }

        private static void RequestVaultListNeedRepaint()
        {
            InvokeConnectionChanged();
        }

        private static void RefreshOpenedConnectionCounts()
        {
            OpenedConnectionManager.UpdateOpenedConnections();
        }

        #endregion

        #region Opening

        /// <summary>
        /// The entry with its linked credentials applied, on a copy; null when they cannot be resolved.
        /// </summary>
        private static Connection GetLinkedConnectionSafe(Connection connection, bool applyVPN, bool applyOverrideCredentials)
        {
            try
            {
                return Prepare(connection, true, false, applyVPN, true, applyOverrideCredentials);
            }
            catch (UserCancelConnectionException)
            {
                return null;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return null;
            }
        }

        private static Connection PrepareConnection(Connection connection)
        {
            return PrepareConnection(connection, false, false);
        }

        private static Connection GetJumpConnection(Connection connection)
        {
            return FindJumpConnection(connection);
        }

        private static bool BeforeOpenConnection(Connection connection, OpenConnectionMode mode)
        {
            return PrepareConnectionForOpening(connection, mode) && OpenConnectionIfAlreadyOpened(connection);
        }

        /// <summary>
        /// An entry already opened has been prepared.
        /// </summary>
        private static bool IsAlreadyPrepared(Connection connection)
        {
            return OpenedConnectionManager.Find(connection.ID) != null;
        }

        private static bool IsViewOnlyMode(OpenConnectionMode mode)
        {
            return mode == OpenConnectionMode.ConnectionInformation;
        }

        /// <summary>
        /// A web entry opens its address; without one it cannot open.
        /// </summary>
        private static bool Preparewebserver(Connection connection)
        {
            if (!connection.IsWebApplication)
            {
                return true;
            }

            if (string.IsNullOrEmpty(connection.WebBrowserUrl))
            {
                connection.WebBrowserUrl = connection.Host;
            }

            return !string.IsNullOrEmpty(connection.WebBrowserUrl);
        }

        /// <summary>
        /// The typing macro runs after the session opens only when the entry has one.
        /// </summary>
        private static void SetMacrosInitialState(Connection connection)
        {
            var events = connection.Events;
            events.AfterConnectionTypingMacroEnabled = !string.IsNullOrEmpty(events.AfterConnectionTypingMacro)
                || !string.IsNullOrEmpty(events.AfterConnectionTypingMacroID);
        }

        private static BrokerSessionMode GetBrokerSessionMode(Connection connection, ConnectionResult connectionResult)
        {
            switch (GetLogCloseMode(connection, connectionResult))
            {
                case ConnectionLogCloseMode.ProcessObserver:
                    return BrokerSessionMode.ProcessObserver;
                case ConnectionLogCloseMode.eventSubmit:
                    return BrokerSessionMode.EventSubmit;
                default:
                    return BrokerSessionMode.None;
            }
        }

        /// <summary>
        /// Opening several entries at once opens the sessions of the folders among them with the other entries.
        /// </summary>
        private static Connection[] MultiOpen(Connection[] connections)
        {
            var result = new List<Connection>();
            foreach (var connection in connections.Where(c => c != null))
            {
                if (ConnectionDefinitionManager.IsGroupType(connection, false))
                {
                    result.AddRange(FindConnectionsInGroup(connection.GroupMain).Where(c => c.IsSession));
                }
                else
                {
                    result.Add(connection);
                }
            }

            return result.Count == 0 ? null : result.Distinct().ToArray();
        }

        /// <summary>
        /// A custom VPN must be opened before the session goes through the jump host.
        /// </summary>
        private static bool OpenCustomVpnIfNeeded(Connection connection)
        {
            if (VPNManager.IsOpened(connection))
            {
                return true;
            }

            VpnResult vpnResult = null;
            return OpenVpn(connection, ref vpnResult);
        }

        private static bool OpenVpn(Connection connection, ref VpnResult vpnResult)
        {
            vpnResult = VPNManager.OpenVPN(connection);
            return vpnResult != null && vpnResult.Opened && vpnResult.Ready;
        }

        private static void PrepareChrome(Connection connection)
        {
            connection.UsesWebBrowserApplication = true;
            connection.WebBrowserApplication = WebBrowserApplication.Chrome;

            if (string.IsNullOrEmpty(connection.WebBrowserUrl))
            {
                connection.WebBrowserUrl = connection.Host;
            }
        }

        /// <summary>
        /// An Amazon S3 entry without an endpoint goes to the S3 service.
        /// </summary>
        private static void PrepareAmazonS3(Connection connection)
        {
            if (string.IsNullOrEmpty(connection.Host))
            {
                connection.Host = "s3.amazonaws.com";
            }
        }

        /// <summary>
        /// An ODBC login takes the user name in the format the entry asks for.
        /// </summary>
        private static void PrepareODBC(Connection connection)
        {
            ApplyUserNameFormat(connection);
        }

        /// <summary>
        /// The DNS domain of a host name (what follows its first dot).
        /// </summary>
        private static string GetHostDomain(string hostName)
        {
            int dot = hostName.IndexOf('.');
            return dot > 0 && dot < hostName.Length - 1 ? hostName.Substring(dot + 1) : null;
        }

        #endregion

        #region Types

        /// <summary>
        /// How the status of an entry was set; an expired entry gets a status set explicitly.
        /// </summary>
        private enum eConnectionStatus
        {
            Default,
            ExplicitelySet
        }

        private enum BrokerSessionMode
        {
            None,
            ProcessObserver,
            EventSubmit
        }

        /// <summary>
        /// Unlocks a data source locked until its second factor is given again.
        /// </summary>
        private static class TwoFactorUnlocker
        {
            public static bool Unlock()
            {
                return DataSource != null && DataSource.UnlockTwoFactor();
            }
        }

        /// <summary>
        /// The connection cache as the pieces that read <c>_cache</c> see it: a view of <see cref="connectionCache"/>.
        /// </summary>
        private struct ConnectionCache
        {
            public List<Connection> Value => new List<Connection>(connectionCache.ConnectionCache);

            public Dictionary<string, Connection> GroupsCached
            {
                get
                {
                    var groups = new Dictionary<string, Connection>(StringComparer.OrdinalIgnoreCase);
                    foreach (var connection in connectionCache.GetCache().Where(c => c != null && c.IsGroup && c.GroupMain != null))
                    {
                        if (!groups.ContainsKey(connection.GroupMain))
                        {
                            groups.Add(connection.GroupMain, connection);
                        }
                    }

                    return groups;
                }
            }

            public Connection[] ToArray()
            {
                return connectionCache.GetCache();
            }

            public void Refresh(bool force)
            {
                connectionCache.Rebuild(force);
            }
        }

        /// <summary>
        /// The connection cache as the pieces use it; changes are announced unless a refresh holds them back.
        /// </summary>
        internal class ConnectionCacheView : ConnectionCacheClass
        {
            public void RebuildAndNotify()
            {
                Rebuild(true);
                InvokeConnectionChanged();
            }

            public void RemoveByID(Connection connection)
            {
                if (connection != null)
                {
                    RemoveAll(cached => cached == connection || cached.ID == connection.ID);
                }
            }

            public void ProcessConnectionsAdded(Connection connection)
            {
                Add(connection);
                RaisePendingChange();
            }

            public void ProcessConnectionsDeleted(Connection connection)
            {
                RemoveByID(connection);
                RaisePendingChange();
            }
        }

        internal partial class DelayedLoadDataBinding : ConnectionCacheView
        {
        }

        internal partial class ConnectionCacheClass
        {
            private Connection[] cachedArray;

            private Dictionary<string, Connection> applicationCacheById;

            private bool isUpToDate;

            /// <summary>
            /// The cached entries; setting them replaces the cache.
            /// </summary>
            public Connection[] Connections
            {
                get { return GetCache(); }
                set
                {
                    Clear();
                    AddRange(value);
                }
            }

            /// <summary>
            /// The cached entries of the user's private vault.
            /// </summary>
            public Connection[] PersonalConnections => GetCache().Where(c => c != null && c.IsPrivate).ToArray();

            /// <summary>
            /// Set while the cache is used without checking first whether the data source changed.
            /// </summary>
            public bool SkipRefreshCheck { get; set; }

            public void AddConnection(Connection connection)
            {
                Add(connection);
            }

            /// <summary>
            /// Makes the cached list ready to show again: sorted, with its counts.
            /// </summary>
            private void GenerateConnectionFromProvider(List<Connection> connections)
            {
                Sort(connections);
            }

            /// <summary>
            /// Loads the entries of the current data source unless they are loaded already.
            /// </summary>
            private void LoadConnections()
            {
                var dataSource = DataSource;
                if (dataSource == null || !IsReady || CheckForSameDataSourceRefresh(dataSource))
                {
                    return;
                }

                ConnectionManager.LoadConnections(dataSource);
            }
        }

        /// <summary>
        /// Which cached entries an entry read again from the data source replaces.
        /// </summary>
        private sealed class ReplacedEntryMatch
        {
            public Connection Connection;

            public bool SameGroupOnly;

            public bool Matches(Connection cached)
            {
                if (cached == null || cached.ID != Connection.ID)
                {
                    return false;
                }

                if (Connection.IntelligentCacheAction == IntelligentCacheAction.Nothing || Connection.IntelligentCacheAction == IntelligentCacheAction.Unchanged)
                {
                    return false;
                }

                return !SameGroupOnly || string.Equals(cached.GroupMain, Connection.GroupMain, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Pings the host of an entry before its VPN is opened.
        /// </summary>
        private sealed class VpnPingState
        {
            public Connection Connection;

            public bool IsOnline;

            public VpnResult VpnResult;

            public void Ping()
            {
                IsOnline = PingManager.IsOnline(Connection.ToIsOnlineParameter());
            }
        }

        /// <summary>
        /// Removes a replaced entry from the cache.
        /// </summary>
        private sealed class ReplacedEntryRemover
        {
            public static readonly ReplacedEntryRemover Instance = new ReplacedEntryRemover();

            public static Action<Connection> RemoveAction;

            public void Remove(Connection connection)
            {
                connectionCache.RemoveAll(cached => cached == connection);
            }
        }

        #endregion
    }
}
