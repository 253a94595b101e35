/*
 * Part of the static ConnectionManager: it records connection edits made while offline, keeps a
 * weak-reference lookup cache, recomputes per-type item counts after sorting, runs a background
 * auto-refresh loop, picks how a connection's log is closed, syncs offline changes, applies
 * type-provider transforms before connecting and checks RDMO data sources against the edition.
 * Upsert is the main path. It stores the change through OfflineManager, updates opened-session
 * info, swaps cached entries for their expanded form, then checks conflicts and optionally reloads
 * views. The counters are reset and rebuilt from connectionCache each time Sort succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using Newtonsoft.Json;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// Insert or update a connection while offline
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="connection"></param>
        /// <param name="refreshDataSource">Reload the connection view after the upsert</param>
        private static void Upsert(BaseConnectionDataSource dataSource, Connection connection, bool refreshDataSource)
        {
            // Both guards make Upsert a no-op unless the application is offline and offline
            // editing is allowed.
            if (!OfflineManager.IsOffline)
            {
                return;
            }

            if (!OfflineManager.AllowOfflineEdit)
            {
                return;
            }

            // A connection already marked Create keeps that action and its audit fields. Any other
            // action is replaced by Update, stamped with the current Windows user and local time.
            if (connection.OfflineAction != OfflineAction.Create)
            {
                connection.UpdatedBy = SecurityManager.CurrentWindowsUserName;
                connection.UpdateDateTime = DateTime.Now;
                connection.OfflineAction = OfflineAction.Update;
            }

            OfflineManager.AddOrUpdate(connection, dataSource);

            OpenedConnectionManager.UpdateConnectionInfo(connection);

            // The cache is rewritten only when expansion returns more than one entry. For example,
            // a result of 3 (the connection plus two sub-connections) replaces it, while a result
            // of 1 or null leaves it untouched.
            var connections = GetConnectionsWithSubConnections(new[] { connection });

            if (connections != null && connections.Length > 1)
            {
                // The matching entries are copied to an array before RemoveAll so those removed
                // instances can still have their credential references released afterwards.
                var remove = connectionCache.ConnectionCache.Where(o => o.Id == connection.Id)
                    .ToArray();
                connectionCache.RemoveAll(o => o.Id == connection.Id);
                remove.ForEach(Options.Instance.Credentials.ReleaseReference);
                connectionCache.AddRange(connections);
            }

            CheckConflicts();

            if (connection.OfflineAction == OfflineAction.Delete)
            {
                RefreshDataSource(DataSourceManager.DataSource, true);
            }

            if (refreshDataSource)
            {
                UIService.LoadAllConnectionView(true);
            }
        }

        /// <summary>
        /// Stores the connection under key as a WeakReference, replacing any existing entry. A null
        /// cache is ignored. The lock is taken on the dictionary itself, so other code touching
        /// this cache needs to lock the same object.
        /// </summary>
        private static void SetCachedConnection(Dictionary<string, WeakReference> cache, 
            string key, 
            Connection connection)
        {
            if (cache == null)
            {
                return;
            }

            lock (cache)
            {
                if (cache.ContainsKey(key))
                {
                    cache.Remove(key);
                }

                cache.Add(key, new WeakReference(connection));
            }
        }

        private static void CalculateCount()
        {
            // All counters are zeroed first. An exception part-way through the loop is only
            // logged, which leaves the counts partial.
            SessionCount = DataEntryCount = CredentialCount = ContactCount = DocumentCount =
                SubConnectionCount = GroupCount = SessionScriptToolCount = ItemCount = 0;

            try
            {
                var sub = connectionCache.GetCache();

                for (var i = 0; i < sub.Length; i++)
                {
                    var connection = sub[i];

                    if (connection != null)
                    {
                        // Children are tallied for every non-null entry, including CredentialHub
                        // entries that are skipped just below.
                        SubConnectionCount += connection.Children.Length;

                        if (connection.ConnectionType == ConnectionType.CredentialHub)
                        {
                            continue;
                        }

                        // Shared templates are left out of ItemCount but still go through the type
                        // checks below.
                        if (!connection.SharedTemplate)
                        {
                            ItemCount += 1;
                        }
                        
                        // The else-if chain counts each entry in at most one category, and the
                        // first match wins in this order: group, credential, data entry, session,
                        // session script tool, document, contact. An entry matching none adds only
                        // to ItemCount.
                        if (ConnectionDefinitionManager.IsGroupType(connection, true))
                        {
                            GroupCount += 1;
                        }
                        else if (ConnectionDefinitionManager.IsCredentialType(connection, true))
                        {
                            CredentialCount += 1;
                        }
                        else if (ConnectionDefinitionManager.IsDataEntryType(connection, true))
                        {
                            DataEntryCount += 1;
                        }
                        else if (ConnectionDefinitionManager.IsSessionType(connection, true))
                        {
                            SessionCount += 1;
                        }
                        else if (ConnectionDefinitionManager.IsSessionScriptToolType(connection, true))
                        {
                            SessionScriptToolCount += 1;
                        }
                        else if (ConnectionDefinitionManager.IsDocumentType(connection, true))
                        {
                            DocumentCount += 1;
                        }
                        else if (ConnectionDefinitionManager.IsContactType(connection, true))
                        {
                            ContactCount += 1;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e);
            }
        }

        private static void Sort(List<Connection> connections)
        {
            try
            {
                // DefaultSort is used when set, otherwise SortConnection. If the sort throws, the
                // error is logged and CalculateCount is not run, so the counts keep their previous
                // values.
                connections.Sort(DefaultSort ?? SortConnection);
                CalculateCount();
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e);
            }
        }

        private static void CreatePeriodicRefreshIfNeeded()
        {
            // Data sources without auto-refresh support get no background loop.
            if (!DataSource.IsAutoRefreshSupported)
            {
                return;
            }

            var interval = DataSource.AutoRefreshInterval;

            // The configured interval is raised to MinimumAutoRefreshInterval when it is lower, so
            // refreshes are never more frequent than that floor.
            if (interval < MinimumAutoRefreshInterval)
            {
                interval = MinimumAutoRefreshInterval;
            }

            ThreadManager.Invoke(() =>
            {
                while (true)
                {
                    // The loop sleeps before each refresh, so the first refresh comes one interval
                    // after the loop starts. DataSource is read on every pass, so the loop
                    // refreshes whichever data source is current at that moment.
                    Thread.Sleep(interval);
                    RefreshDataSource(DataSource);
                }
                // ReSharper disable once FunctionNeverReturns
            }, false);
        }

        private static ConnectionLogCloseMode GetLogCloseMode(Connection connection, ConnectionResult connectionResult)
        {
            // A null connection, a connection excluded from opened sessions, a null result or a
            // closed result all give External. Only an open result is passed to the connection
            // type's embedded-close support.
            if (connection == null || connection.ExludeFromOpenedSession || connectionResult == null)
            {
                return ConnectionLogCloseMode.External;
            }

            return !connectionResult.IsClosed ? ConnectionTypeManager.SupportLogCloseEmbedded(connection.ConnectionType, connection.ConnectionSubType) : ConnectionLogCloseMode.External;
        }

        private static void ProcessOfflineChanges(List<OfflineChange> changes)
        {
            // A null list is ignored. When the manager is not ready, the changes are dropped
            // without syncing.
            if (changes != null)
            {
                if (IsReady)
                {
                    try
                    {
                        OfflineManager.SyncOfflineChanges(changes, true);
                    }
                    catch (UserCancelConnectionException)
                    {
                        // On user cancel, connections are reloaded first. Only afterwards is the
                        // manager marked not ready and loadedDataSourceID cleared.
                        LoadConnections(true);
                        
                        IsReady = false;
                        loadedDataSourceID = null;
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Apply connection type provider before connect
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        private static Connection TransformBeforeConnect(Connection connection)
        {
            var typeDescriptor = ConnectionTypeManager.Find(connection.ConnectionType, connection.ConnectionSubType);

            // The original connection is returned when no type descriptor is found or when its
            // transform yields null.
            return typeDescriptor?.TransformBeforeConnect(connection) ?? connection;
        }

        private static bool ShouldUseFirebird()
        {
            return true;
        }

        private static bool ValidateDataSource(BaseConnectionDataSource dataSource)
        {
            // Any data source that is not an RDMO data source fails validation.
            if (!(dataSource is RDMOConnectionDataSource rdmo))
            {
                return false;
            }

            // The Enterprise edition accepts every RDMO subscription. Other editions reject
            // ServerEnterprise and ServerPro subscriptions with a not-supported message and accept
            // the rest.
            if (RegistrationManager.IsEnterpriseEdition)
            {
                return true;
            }

            // Enterprise and PRO RDMO databases are only supported in the Enterprise edition
            if (rdmo.SubscriptionType == RDMOSubscriptionType.ServerEnterprise || rdmo.SubscriptionType == RDMOSubscriptionType.ServerPro)
            {
                UIService.ShowFeatureNotSupported(string.Format(Properties.MsgResources.EnterpriseAndProRDMODatabasesAreOnlySupportedInTheXEdition, RegistrationManager.EnterpriseLabel));
                return false;
            }

            return true;
        }

        /// <summary>
        /// All credit card entries
        /// </summary>
        public static Connection[] CreditCardDataEntries
        {
            get
            {
                try
                {
                    // ConnectionWithSubConnections is read into a local once and filtered by type.
                    // Any exception is logged at debug level and an empty array is returned.
                    var connections = ConnectionWithSubConnections;
                    return connections.Where(o => o.ConnectionType == ConnectionType.CreditCard).ToArray();
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e);
                    return new Connection[0];
                }
            }
        }

        /// <summary>
        /// Get default credentials and enabled credential hub entries
        /// </summary>
        public static Connection[] DefaultCredentialsAndCredentialDataEntries
        {
            get
            {
                try
                {
                    var connections = ConnectionWithSubConnections;
                    // Keeps every Credential and CredentialHub entry; no other condition is
                    // checked.
                    return connections.Where(o =>
                        o.ConnectionType == ConnectionType.Credential ||
                        o.ConnectionType == ConnectionType.CredentialHub).ToArray();
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e);
                    return new Connection[0];
                }
            }
        }
    }
}
