/*
 * Opens a connection data source and loads its settings, security and connections into static
 * state that the rest of the manager shares. OpenDataSource runs a series of gates (load
 * permission, two-factor unlock, trial status, hub reachability, initialization, database
 * upgrade), then loads and applies settings and security, checks user and repository access, and
 * finally fetches connections into the cache. LoadOfflineConnections fills the same cache and the
 * shared templates from the offline store instead. DataSourceSettings, connectionCache, IsReady
 * and RootConnectionManager.RootConnection are written here and read by the other methods, so the
 * order of these steps matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        #region Constructors

        /// <summary>
        /// Creates the shared cache, default settings, name lookups, refresh timer and refresh map
        /// once, before any static member is used. The name lookups hold WeakReference values, so
        /// an entry does not keep its group alive.
        /// </summary>
        static ConnectionManager()
        {
            connectionCache = new DelayedLoadDataBinding();
            _defaultDataSourceSettings = new DataSourceSettings();
            groupsByName = new Dictionary<string, WeakReference>();
            autoRefreshTimer = new System.Timers.Timer();
            virtualGroupsByName = new Dictionary<string, WeakReference>();
            dataSourcesToRefresh = new Dictionary<BaseConnectionDataSource, bool>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Failing gates either return quietly, leaving IsReady false, or throw
        /// UserCancelConnectionException or UserSecurityConnectionException when the caller must
        /// see that the open was refused. With loadConnections false, settings already held are
        /// reused and IsReady becomes true without reading any connections.
        /// </summary>
        private static void OpenDataSource(BaseConnectionDataSource dataSource, bool loadConnections)
        {
            using (DebugStopwatchManager.Create("ConnectionManager.OpenDataSource", true, ProfilerLevel.Normal))
            {
                // Cleared first so that every early return below leaves the manager marked as not
                // ready.
                IsReady = false;
                if (!CanLoadConnections())
                {
                    return;
                }

                if (dataSource.IsTwoFactorLocked && !TwoFactorUnlocker.Unlock())
                {
                    return;
                }

                if (dataSource.IsAdvancedDataSource && RegistrationManager.IsTrialExpired)
                {
                    UIService.ShowValidationMessage(string.Format(MsgResources.TheDataSourceXCantBeLoadedWithAnExpiredTrial, dataSource.Name));
                    return;
                }

                if (dataSource.DataSourceType == DataSourceType.DaldevelHub && !DataSourceManager.IsDataSourceOnline(dataSource))
                {
                    return;
                }

                if (!dataSource.Initialize())
                {
                    return;
                }

                if (!DataSourceManager.UpgradeDatabase())
                {
                    return;
                }

                if (loadConnections)
                {
                    // When connections are loaded, settings are always fetched again from the data
                    // source; LoadDataSourceSettings also saves offline state and applies
                    // policies.
                    using (DebugStopwatchManager.Create("ConnectionManager.LoadDataSourceSettings", true, ProfilerLevel.Normal))
                    {
                        LoadDataSourceSettings(dataSource);
                    }

                    // While offline, the method stops right after the settings are refreshed, so
                    // security and connections are not loaded here and IsReady stays false.
                    if (OfflineManager.IsOffline)
                    {
                        return;
                    }

                    if (!ProcessDataSourceSetting(dataSource))
                    {
                        return;
                    }
                }
                else
                {
                    using (DebugStopwatchManager.Create("ConnectionManager.GetDataSourceSettings", true, ProfilerLevel.Normal))
                    {
                        // Fetched only when no settings are held yet, so settings loaded by an
                        // earlier open are kept.
                        if (DataSourceSettings == null)
                        {
                            DataSourceSettings = dataSource.GetDataSourceSettings();
                        }
                    }

                    // A policy failure cancels the open with an exception instead of returning
                    // quietly.
                    if (!DataSourceManager.ApplyPolicies(DataSourceSettings))
                    {
                        throw new UserCancelConnectionException();
                    }
                }

                if (!SecurityManager.LoadSecurity(dataSource))
                {
                    // The message ends with the user name label and the name of the currently
                    // logged user, so the failing account is shown.
                    throw new UserSecurityConnectionException(string.Format(
                        MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials + " {0}",
                        UIResources.lblUserName + ": " + SecurityManager.SecurityDataSource.CurrentLoggedUserName));
                }

                // The security provider is initialized only when settings exist; with null
                // settings this step is skipped and loading continues.
                if (DataSourceSettings != null && !SecurityProviderManager.Provider.Initialize(dataSource, DataSourceSettings.SecurityProviderSettings))
                {
                    LogManager.LogDebug(MsgResources.UnableToInitializeTheSecurityProvider + ": " + SecurityProviderManager.Provider.Name, DebugLevel.Error, false);
                    return;
                }

                LogOfflineSettings();

                UserEntity currentUser = SecurityManager.GetCurrentLoggedInUser();
                if (!SecurityManager.UserHasAccess(currentUser, UserHasAccessMode.Normal))
                {
                    UIService.ShowMessage(MsgResources.AccessToTheDataSourceRefusedPleaseContactYourAdministrator);
                    return;
                }

                // When the user cannot reach the configured repository, the open is always
                // cancelled: with no accessible repository an error names the configured one.
                // Otherwise the first accessible repository by name is stored on the saved data
                // source entry and made current before cancelling. For example, with accessible
                // repositories "Beta" and "Alpha", the ID of "Alpha" is chosen.
                if (!RepositoryManager.HasAccessToRepository(DataSource.RepositoryID))
                {
                    RepositoryEntity[] repositories = RepositoryManager.Repositories;
                    if (ArrayUtils.IsNullOrEmpty(repositories))
                    {
                        RepositoryEntity repository = DataSource.Security.GetRepository(DataSource.RepositoryID);
                        // Uses the repository's name when found, the default label when
                        // RepositoryID is empty, and an empty string when an ID is set but no
                        // repository matches it.
                        string repositoryName = repository != null
                            ? repository.Name
                            : string.IsNullOrEmpty(DataSource.RepositoryID) ? UIResources.lblDefault : string.Empty;
                        string message = string.Format(MsgResources.UserXHasNotBeenGrantedAccessRightsToRepositoryYPleaseContactYourSystemAdministrator, SecurityManager.CurrentLoggedUserName, repositoryName);
                        UIService.ShowErrorMessage(message, false);
                        throw new UserCancelConnectionException();
                    }

                    Guid repositoryId = repositories.OrderBy(r => r.Name).First().ID;

                    var dataSourceId = DataSource.ID;
                    // The saved entry is matched by ID in the options list; if none matches, the
                    // method returns without switching and IsReady stays false.
                    BaseConnectionDataSource savedDataSource = OptionManager.Options.DataSourceList.FirstOrDefault(d => d.ID == dataSourceId);
                    if (savedDataSource == null)
                    {
                        return;
                    }

                    savedDataSource.RepositoryID = repositoryId.ToString();
                    OptionManager.SaveOptions(true);
                    RepositoryManager.ChangeRepository(repositoryId);
                    UIService.RefreshViewAsync(false, true);
                    // The open is abandoned after the switch, so connections of the old repository
                    // are never loaded.
                    throw new UserCancelConnectionException();
                }

                if (loadConnections)
                {
                    Connection[] connections;
                    using (DebugStopwatchManager.Create("ConnectionManager.GetConnections", true, ProfilerLevel.Normal))
                    {
                        connections = dataSource.GetConnections();

                        // Master key handling runs at most once per data source, guarded by
                        // HasPromptedForMasterKey. It applies only to XML data sources that ask
                        // for a master key password and have none set.
                        if (!dataSource.HasPromptedForMasterKey && dataSource.SupportMasterKey)
                        {
                            BaseXmlConnectionDataSource xmlDataSource = dataSource as BaseXmlConnectionDataSource;
                            if (xmlDataSource != null && xmlDataSource.PromptForMasterKeyPassword && string.IsNullOrWhiteSpace(xmlDataSource.MasterKeyPassword))
                            {
                                // With no stored master key, the user is asked to change it; only
                                // when that succeeds are options saved and connections read again
                                // with the key in place.
                                if (StringUtils.IsNullOrEmpty(xmlDataSource.MasterKey))
                                {
                                    DataSourceManager.DataSource.HasPromptedForMasterKey = ActionService.ChangeMasterKey();
                                    if (DataSourceManager.DataSource.HasPromptedForMasterKey)
                                    {
                                        OptionManager.SaveOptions(false);
                                        connections = dataSource.GetConnections();
                                    }
                                }
                                else
                                {
                                    // A stored master key is turned into the password directly, so
                                    // the user is not prompted.
                                    xmlDataSource.MasterKeyPassword = StringUtils.FromSecureString(xmlDataSource.MasterKey);
                                    DataSourceManager.DataSource.HasPromptedForMasterKey = true;
                                    OptionManager.SaveOptions(false);
                                }
                            }
                        }

                        // Null results are tolerated. The root connection is replaced only when
                        // one is found, so an earlier root stays in place otherwise.
                        Connection rootConnection = connections == null
                            ? null
                            : connections.FirstOrDefault(c => c.ConnectionType == ConnectionType.RootConnection);
                        if (rootConnection != null)
                        {
                            RootConnectionManager.RootConnection = rootConnection;
                        }
                    }

                    // Marked ready before the connections are placed into the cache.
                    IsReady = true;

                    // An empty offline user name defaults to the user currently logged into the
                    // data source.
                    if (string.IsNullOrEmpty(dataSource.OfflineEngine.OfflineUserName))
                    {
                        dataSource.OfflineEngine.OfflineUserName = dataSource.Security.CurrentLoggedUserName;
                    }

                    // Data sources with caching enabled go through the cached load path; all
                    // others load the full connection list.
                    if (dataSource.CachingEnabled)
                    {
                        using (DebugStopwatchManager.Create("ConnectionManager.LoadCachedConnections", true, ProfilerLevel.Normal))
                        {
                            LoadCachedConnections(dataSource, connections, true);
                        }
                    }
                    else
                    {
                        using (DebugStopwatchManager.Create("ConnectionManager.LoadConnections", true, ProfilerLevel.Normal))
                        {
                            LoadAllConnections(dataSource, connections);
                        }
                    }
                }
                else
                {
                    IsReady = true;
                }

                // Reached on both successful paths, so offline state is saved whether or not
                // connections were loaded.
                OfflineManager.Save(dataSource);
            }
        }

        /// <summary>
        /// Writes four offline-mode values at verbose level, and only for data sources that support
        /// offline mode; the settings value is logged as empty when no settings are loaded.
        /// </summary>
        private static void LogOfflineSettings()
        {
            if (!DataSource.SupportOfflineMode)
            {
                return;
            }

            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Offline mode: {0}", OfflineManager.OfflineMode), DebugLevel.Verbose, false);
            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Data source offline mode: {0}", DataSource.OfflineMode), DebugLevel.Verbose, false);
            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Data source settings offline mode: {0}", DataSourceSettings == null ? string.Empty : DataSourceSettings.OfflineMode.ToString()), DebugLevel.Verbose, false);
            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Custom security offline mode: {0}", SecurityManager.CustomSecurity.OfflineMode), DebugLevel.Verbose, false);
        }

        /// <summary>
        /// Returns false only when offline connections were read but none is a root connection;
        /// every skip path returns true. Settings are always read from the offline store first,
        /// even when loading is then skipped.
        /// </summary>
        private static bool LoadOfflineConnections(BaseConnectionDataSource dataSource, bool reload = false)
        {
            LoadOfflineDataSourceSettings(dataSource);

            // Without reload, a refresh of the same data source already handled by
            // CheckForSameDataSourceRefresh ends the load early.
            if (!reload && CheckForSameDataSourceRefresh(dataSource))
            {
                return true;
            }

            // Skipped when there is no offline file and the data source does not support offline
            // mode; either one is enough to continue.
            if (!File.Exists(OfflineManager.OfflineFileName(dataSource)) && !dataSource.SupportOfflineMode)
            {
                return true;
            }

            if (!OfflineManager.AllowOffline(OfflineMode.ReadOnly))
            {
                return true;
            }

            using (DebugStopwatchManager.Create("ConnectionManager.LoadOfflineConnections", true, ProfilerLevel.Normal))
            {
                ProfileManager.LogDebug("Offline engine: " + OptionManager.Options.OfflineEngineType.ToString(), ProfilerLevel.Normal);

                // The preloaded list is split: non-template connections pass through
                // FilterConnections into the cache, and templates replace the shared template
                // list.
                List<Connection> offlineConnections = OfflineManager.PreloadConnections(dataSource).ToList();
                Connection[] connections = offlineConnections
                    .Where(c => !c.IsTemplate)
                    .ToArray();

                // Only a reload clears the cache; otherwise the offline connections are appended
                // to the entries already there.
                if (reload)
                {
                    connectionCache.Clear();
                }

                connectionCache.AddRange(FilterConnections(connections, true));

                TemplateManager.SharedTemplates.Clear();
                TemplateManager.SharedTemplates.AddRange(offlineConnections.Where(c => c.IsTemplate));

                LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Offline connections loaded: {0}", connectionCache.ConnectionCacheListCount), DebugLevel.Debug, false);

                if (dataSource.CachingEnabled)
                {
                    LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Connection cache version: {0}", StringUtils.ByteArrayToHexString(dataSource.ConnectionCacheVersion)), DebugLevel.Debug, false);
                }

                // The root connection is searched in the full preloaded list, templates included.
                Connection rootConnection = offlineConnections.FirstOrDefault(c => c.ConnectionType == ConnectionType.RootConnection);
                if (rootConnection == null)
                {
                    return false;
                }

                RootConnectionManager.RootConnection = rootConnection;
            }

            return true;
        }

        /// <summary>
        /// Logs the offline mode and session caching type, and the connection cache version as hex
        /// only when caching is enabled.
        /// </summary>
        private static void LogCacheState(BaseConnectionDataSource dataSource)
        {
            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Offline mode: {0}", OfflineManager.OfflineMode), DebugLevel.Debug, false);
            LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Session caching type: {0}", dataSource.SessionCachingType), DebugLevel.Debug, false);

            if (dataSource.CachingEnabled)
            {
                LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Connection cache version: {0}", StringUtils.ByteArrayToHexString(dataSource.ConnectionCacheVersion)), DebugLevel.Debug, false);
            }
        }

        /// <summary>
        /// A null data source clears the held settings. Otherwise settings are fetched, offline
        /// state is saved, and only then are policies applied, so the offline copy already holds
        /// the fetched settings when a policy failure cancels the open.
        /// </summary>
        private static void LoadDataSourceSettings(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                DataSourceSettings = null;
                return;
            }

            using (DebugStopwatchManager.Create("ConnectionManager.GetDataSourceSettings", true, ProfilerLevel.Normal))
            {
                DataSourceSettings = dataSource.GetDataSourceSettings();
            }

            OfflineManager.Save(dataSource);

            if (!DataSourceManager.ApplyPolicies(DataSourceSettings))
            {
                throw new UserCancelConnectionException();
            }
        }

        /// <summary>
        /// Offline counterpart of LoadDataSourceSettings: settings come from the offline store and
        /// no policies are applied or saved.
        /// </summary>
        private static void LoadOfflineDataSourceSettings(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                DataSourceSettings = null;
                return;
            }

            DataSourceSettings = OfflineManager.GetDataSourceSettings(dataSource);
        }

        #endregion

        #region Class

        internal partial class DelayedLoadDataBinding
        {
            private Connection[] _loadedConnections;
            private Dictionary<string, Connection> _connectionDictionary;
            private bool _loadingCache;

            /// <summary>
            /// Counts the entries in ConnectionCache; LoadOfflineConnections logs this value after
            /// the offline connections are added.
            /// </summary>
            public int ConnectionCacheListCount
            {
                get { return ConnectionCache.Count; }
            }
        }
        #endregion
    }
}
