/*
 * Exposes the connections held in the shared cache as arrays filtered by kind (web tools, remote
 * sessions, credentials, documents, contacts, macros, groups, phone entries), together with
 * per-kind counters and the active data source settings. Most filtered views read _cache.Value as
 * it stands, while Connections, and through it Groups and Phonebooks, refresh the cache first
 * unless the data source is in a batch. Most filter getters catch any exception, log it at debug
 * level and return an empty array, so a bad entry yields no result instead of an exception. The
 * counters have private setters and are combined by EntryCount.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers 
{
    public static partial class ConnectionManager
    {
        private static readonly ConnectionCache _cache;

        private static readonly DataSourceSettings _defaultDataSourceSettings;

        /// <summary>
        /// Values are WeakReference, so an entry in this dictionary does not keep its target alive
        /// and a lookup has to check that the target still exists.
        /// </summary>
        private static readonly Dictionary<string, WeakReference> _dictionary_cache;
        private static readonly object _dictionary_cache_lock;
        private static readonly Timer _dictionary_cache_timer;
        /// <summary>
        /// Holds weak references like _dictionary_cache, so cached filter results can be reclaimed
        /// by the garbage collector.
        /// </summary>
        private static readonly Dictionary<string, WeakReference> _filter_cache;

        public static event Action CurrentConnectionChanged;

        private static BaseConnectionDataSource _dataSource;

        /// <summary>
        /// Starts as Guid.Empty, which means no session has been recorded yet.
        /// </summary>
        private static Guid _lastAccessedSessionID = Guid.Empty;

        private static DataSourceSettings _dataSourceSettings;

        private static Connection _currentConnection;

        private static int _containedSessionsCount = 0;

        private static int _containedCredentialDataEntriesCount = 0;

        private static int _containedCredentialsCount = 0;

        private static int _containedItemsCount = 0;

        private static int _containedGroupsCount = 0;

        private static int _containedSubConnectionsCount = 0;

        /// <summary>
        /// This counter is not part of the EntryCount sum.
        /// </summary>
        private static int _containedOtherItemsCount = 0;

        private static int _containedDocumentsCount = 0;

        private static int _containedContactsCount = 0;

        private static Comparison<Connection> _defaultSort;

        private static readonly Dictionary<BaseConnectionDataSource, bool> _unloadedDataSource;

        private static bool _isDataSourceLoaded;

        private static string _defaultConnectionPath;

        private static string _dataSourcePath;

        public static Connection[] ApplicationTools
        {
            get
            {
                try
                {
                    // Reads the cached list without refreshing it, so this view can lag behind the
                    // data source until something calls Connections.
                    List<Connection> cachedConnectionsbufer = _cache.Value;
                    return cachedConnectionsbufer.Where(connection => connection.IsWebApplication).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    // A failure while filtering gives an empty array rather than null, so callers
                    // can iterate the result without a null check.
                    return new Connection[0];
                }
                
            }
        }

        public static Connection[] Computers
        {
            get
            {
                try
                {
                    List<Connection> cachedConnectionsbufer = _cache.Value;

                    return cachedConnectionsbufer.Where(connection => connection.IsTypeRemoteSession).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    return new Connection[0];
                }
            }
        }
        
        public static Connection[] Connections
        {
            get
            {
                // The refresh is skipped while the data source is in a batch, so the array
                // returned then reflects the cache as it was before the batch began. With no data
                // source set, the refresh still runs.
                if (DataSource == null || !DataSource.IsInBatch)
                {
                    _cache.Refresh(false);
                }
                return _cache.ToArray();
            }
        }

        public static Connection[] ConnectionsCache
        {
            get
            {
                try
                {
                    // Returns a snapshot without refreshing, unlike Connections.
                    return _cache.ToArray();
                }
                catch(Exception e)
                {
                    LogManager.LogDebug(e);
                    return _cache.ToArray();
                }
            }
        }

        public static Connection[] ConnectionStrings
        {
            get
            {
                try
                {
                    List<Connection> cachedConnectionsbufer = _cache.Value;

                    // Macros and tasks are counted as connection strings alongside internet
                    // entries.
                    return cachedConnectionsbufer.Where(connection => connection.IsInternetType || connection.IsTypeMacro || connection.IsTypeTask).ToArray();
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e);
                    return new Connection[0];
                }
            }
        }

        public static Connection[] ConnectionWithSubConnections
        {
            get
            {
                // Flattens the tree one level deep: the top-level entries come first, followed by
                // the direct Children of each simple connection. Children of those children are
                // not added. For example, 3 cached entries where one simple connection has 2
                // children give 5 results.
                List<Connection> connections = new List<Connection>();
                Connection[] connectionsCache = ConnectionsCache;
                connections.AddRange(connectionsCache);
                Connection[] connectionArray = connectionsCache;
                foreach (Connection connection in connectionArray.Where(i => i.IsSimpleConnection))
                {
                    connections.AddRange(connection.Children);
                }

                return connections.ToArray();
            }
        }

        public static int ContactCount
        {
            get
            {
                return _containedContactsCount;
            }
            private set
            {
                _containedContactsCount = value;
            }
        }

        public static Connection[] Contacts
        {
            get
            {
                try
                {
                    List<Connection> cachedConnectionsbufer = _cache.Value;

                    return cachedConnectionsbufer.Where(connection => connection.IsTypeContact).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    return new Connection[0];
                }
                
            }
        }

        public static int CredentialCount
        {
            get
            {
                return _containedCredentialsCount;
            }
            private set
            {
                _containedCredentialsCount = value;
            }
        }

        public static Connection[] Credentials
        {
            get
            {
                try
                {
                    List<Connection> cachedConnectionsbufer = _cache.Value;
                    return cachedConnectionsbufer.Where(connection => connection.IsCredential).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    return new Connection[0];
                }
            }
        }

        public static Connection[] CredentialsAndCredentialDataEntries
        {
            get
            {
                try
                {
                    Connection[] connectionsAndsubs = ConnectionWithSubConnections;
                    // Because this filters ConnectionWithSubConnections, credential entries nested
                    // under simple connections are included, which DataEntries does not see.
                    return connectionsAndsubs.Where(connection => connection.IsCredential || connection.IsTypeCredentialEntry).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    return new Connection[0];
                }
            }
        }

        public static Connection[] DataEntries
        {
            get
            {
                try
                {
                    List<Connection> cachedConnectionsbufer = _cache.Value;
                    // Only top-level cached entries are searched here, so credential entries that
                    // live as sub-connections are left out.
                    return cachedConnectionsbufer.Where(connection => connection.IsTypeMacro || connection.IsTypeCredentialEntry).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    return new Connection[0];
                }
            }
        }

        public static int DataEntryCount
        {
            get
            {
                return _containedCredentialDataEntriesCount;
            }
            private set
            {
                _containedCredentialDataEntriesCount = value;
            }
        }

        public static BaseConnectionDataSource[] DataSources
        {
            get
            {
                return OptionManager.Options.DataSources;
            }
        }

        public static DataSourceSettings DataSourceSettings
        {
            get
            {
                // A null field falls back to the default settings, so the getter returns an object
                // even before any settings have been assigned.
                return _dataSourceSettings == null ? _defaultDataSourceSettings : _dataSourceSettings;
            }
            private set
            {
                // The field is stored before ApplyDataSourceSettings runs, so anything read back
                // through this property during that call already returns the new value.
                _dataSourceSettings = value;
                SecurityManager.ApplyDataSourceSettings();
            }
        }

        public static Comparison<Connection> DefaultSort
        {
            get
            {
                return _defaultSort;
            }
            set
            {
                _defaultSort = value;
            }
        }

        public static int DocumentCount
        {
            get
            {
                return _containedDocumentsCount;
            }
            private set
            {
                _containedDocumentsCount = value;
            }
        }

        public static Connection[] Documents
        {
            get
            {
                try
                {
                    List<Connection> cachedConnectionsbufer = _cache.Value;
                    return cachedConnectionsbufer.Where(connection => connection.IsDocument).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    return new Connection[0];
                }                
            }
        }

        public static int EntryCount
        {
            get
            {
                // Sums six counters; GroupCount, ItemCount and the other-items counter are
                // excluded. For example, 10 sessions, 2 data entries, 3 credentials, 1
                // sub-connection, 0 documents and 4 contacts give 20.
                return SessionCount + DataEntryCount + CredentialCount + SubConnectionCount + DocumentCount + ContactCount;
            }
        }

        public static Connection[] ExistingSessionAsVPNs
        {
            get
            {
                // Builds the list of sessions that other entries point to as their existing VPN
                // session. A referenced session is added once, however many entries point to it.
                List<Connection> vpns = new List<Connection>();

                foreach (Connection connection in _cache.Value)
                {
                    // Shared templates and groups are skipped before the VPN settings are read,
                    // because neither can contribute a VPN reference.
                    if (connection.SharedTemplate)
                    {
                        continue;
                    }

                    if (connection.ConnectionType == ConnectionType.Group)
                    {
                        continue;
                    }
                    
                    if (connection.VPN.Mode == VPNMode.None)
                    {
                        continue;
                    }

                    if (String.IsNullOrEmpty(connection.VPN.ExistingSessionID))
                    {
                        continue;
                    }

                    // An ID that cannot be resolved to a connection in the cache is ignored rather
                    // than reported.
                    Connection existingConnection = FindConnection(connection.VPN.ExistingSessionID);
                    if (existingConnection == null)
                    {
                        continue;
                    }

                    // Linear duplicate check. For example, if two sessions both reference the same
                    // ID, the second one finds the connection already at index 0 and is skipped.
                    if (vpns.IndexOf(existingConnection) >= 0)
                    {
                        continue;
                    }

                    vpns.Add(existingConnection);
                }
                return vpns.ToArray();
            }
        }

        public static int GroupCount
        {
            get
            {
                return _containedGroupsCount;
            }
            private set
            {
                _containedGroupsCount = value;
            }
        }

        public static Connection[] Groups
        {
            get
            {
                try
                {
                    // Goes through Connections, so this getter can trigger a cache refresh, unlike
                    // the _cache.Value-based getters.
                    Connection[] cachedConnectionsbufer = Connections;
                    return cachedConnectionsbufer.Where(connection => connection.IsGroup).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    return new Connection[0];
                }
            }
        }

        public static Dictionary<string, Connection> GroupsCached
        {
            get
            {
                // Returns the cache's own dictionary rather than a copy, so changes a caller makes
                // to it affect the shared cache.
                return _cache.GroupsCached;
            }
        }

        private static bool _isInLogOffState;

        public static bool IsInLogOffState
        {
            get
            {
                return _isInLogOffState;
            }
            private set
            {
                _isInLogOffState = value;
            }
        }

        private static bool _isReady;

        public static bool IsReady
        {
            get
            {
                return _isReady;
            }
            set
            {
                _isReady = value;
            }
        }

        public static bool IsReadyOrOffline
        {
            get
            {
                // Registration must be ready in every case; after that, either loaded data or
                // offline mode is enough. For example, registered, not ready and offline gives
                // true, while ready but not registered gives false.
                return RegistrationManager.IsReady && (IsReady || OfflineManager.IsOffline);
            }
        }

        public static int ItemCount
        {
            get
            {
                return _containedItemsCount;
            }
            private set
            {
                _containedItemsCount = value;
            }
        }
            
        public static Connection[] MacroOrScriptOnly
        {
            get
            {
                try
                {
                    List<Connection> cachedConnectionsbufer = _cache.Value;
                    // Uses the same IsTypeMacro filter as Macros, so both properties return the
                    // same set of entries.
                    return cachedConnectionsbufer.Where(connection => connection.IsTypeMacro).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    return new Connection[0];
                }
            }
        }

        public static Connection[] Macros
        {
            get
            {
                try
                {
                    List<Connection> cachedConnectionsbufer = _cache.Value;
                    return cachedConnectionsbufer.Where(connection => connection.IsTypeMacro).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    return new Connection[0];
                }
            }
        }

        public static Connection[] Phonebooks
        {
            get
            {
                try
                {
                    Connection[] cachedConnectionsbufer = Connections;
                    // Matches on ConnectionType.Phone rather than an Is* flag, and reads through
                    // Connections, so a refresh may happen before filtering.
                    return cachedConnectionsbufer.Where(connection => connection.ConnectionType == ConnectionType.Phone).ToArray();
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    return new Connection[0];
                }                
            }
        }
    }
}
