/*
 * Static helpers used while opening connections: they look up and refresh the shared connection
 * cache, check whether a data source's session, overrides or security changed, and compare old and
 * new connections by password and permission stamp. Other helpers prepare a connection before it
 * opens: they ping over VPN, pick an alternate host, filter and expand connection lists, and apply
 * display and domain defaults. The only state these methods share is `connectionCache`, which
 * `UpdateConnectionCache` reads and changes. The cache of weak references is guarded by locking on
 * the dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// Returns null when the cache is missing, the key is absent or the weakly held target has
        /// been collected. A null or dead entry is removed under the lock, so later lookups do not
        /// find it again.
        /// </summary>
        private static Business.Connection GetCachedConnection(Dictionary<string, WeakReference> cache, string key)
        {
            if (cache == null)
            {
                return null;
            }
            lock (cache)
            {
                try
                {
                    if (cache.TryGetValue(key, out WeakReference reference))
                    {
                        // A live target that is not a `Connection` yields null, and its entry is
                        // kept.
                        if (reference != null && reference.IsAlive)
                            return reference.Target as Business.Connection;
                        cache.Remove(key);
                    }
                }
                catch (KeyNotFoundException)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty list when nothing is pending, so callers must handle
        /// null.
        /// </summary>
        private static List<OfflineChange> GetOfflineChanges(Business.DataSources.BaseConnectionDataSource dataSource)
        {
            if (OfflineManager.HasOfflineChanges)
            {
                DebugStopwatchManager.IndentMessage("Saving Offline Changes");
                return OfflineManager.GetOfflineEdits(dataSource);
            }
            return null;
        }

        /// <summary>
        /// Any failure other than a user cancel counts as "session changed", which favours
        /// reloading. The cancel exception is rethrown so the open can be aborted.
        /// </summary>
        private static bool CheckSessionChanged(Business.DataSources.BaseConnectionDataSource dataSource)
        {
            try
            {
                return dataSource.HasSessionChanged();
            }
            catch (UserCancelConnectionException)
            {
                throw;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Unlike `CheckSessionChanged`, a failure here is logged at debug level and treated as
        /// "not changed".
        /// </summary>
        private static bool CheckConnectionOverridesChanged(Business.DataSources.BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
                return false;
            try
            {
                return dataSource.HasConnectionOverridesChanged();
            }
            catch (UserCancelConnectionException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
                return false;
            }
        }

        /// <summary>
        /// As well as reporting the change, this resets `ConnectionCacheVersion` to `MinVersion`
        /// when security changed or the source is going online.
        /// </summary>
        private static bool CheckSecurityChanged(Business.DataSources.BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
                return false;
            if (dataSource.HasSecurityChanged() || dataSource.IsGoingOnline)
            {
                dataSource.ConnectionCacheVersion = Business.DataSources.BaseConnectionDataSource.MinVersion;
                return true;
            }
            return false;
        }

        private static bool IsNonConnectingMode(OpenConnectionMode mode)
        {
            switch (mode)
            {
                // The combined flag value matches only that exact combination, not `Default` or
                // `Credential` alone.
                case OpenConnectionMode.Default | OpenConnectionMode.Credential:
                case OpenConnectionMode.NoConnectionAction:
                    return true;
                default:
                    // `Disconnect` is also a non-connecting mode; every other value returns false.
                    return mode == OpenConnectionMode.Disconnect;
            }
        }

        private static void AfterOpenConnection(Business.OpenConnectionParameter parameter, Business.Connectors.Results.ConnectionResult result)
        {
        }

        /// <summary>
        /// The match state is filled before the null check, but it is only used once the connection
        /// is known to be non-null.
        /// </summary>
        private static void UpdateConnectionCache(Business.Connection connection, bool mergeOfflineChanges, bool filterFlag = false)
        {
            ConnectionManager.ReplacedEntryMatch state = new ConnectionManager.ReplacedEntryMatch();
            state.Connection = connection;
            state.SameGroupOnly = filterFlag;
            if (connection == null)
                return;
            // `ToList` takes the snapshot of matching entries before the cache is changed below.
            // Entries that the next step adds are therefore not in the list that gets removed.
            List<Business.Connection> connections = ConnectionManager.connectionCache.ConnectionCache.Where(new Func<Business.Connection, bool>(state.Matches)).ToList();
            if (connection.IntelligentCacheAction == IntelligentCacheAction.Cache)
                ConnectionManager.connectionCache.Add(connection);
            else if (ConnectionDefinitionManager.IsGroupType(connection, false))
                ConnectionManager.ReplaceCachedGroup(connection, ConnectionManager.connectionCache, true);
            // The removal delegate is created on the first call, stored in `RemoveAction` and
            // reused afterwards.
            connections.ForEach(ConnectionManager.ReplacedEntryRemover.RemoveAction ?? (ConnectionManager.ReplacedEntryRemover.RemoveAction = new Action<Business.Connection>(ConnectionManager.ReplacedEntryRemover.Instance.Remove)));
            if (mergeOfflineChanges)
                OfflineManager.Merge(connection, (Business.DataSources.BaseConnectionDataSource) null);
            // A connection marked `Close` is disposed only after caching and the offline merge
            // have used it.
            if (connection.IntelligentCacheAction != IntelligentCacheAction.Close)
                return;
            connection.Dispose();
        }

        /// <summary>
        /// Null passwords are compared as empty, so null against "" is not a change. If either
        /// connection is null, the result is false.
        /// </summary>
        private static bool HasPasswordChanged(Business.Connection oldConnection, Business.Connection newConnection)
        {
            if (oldConnection != null && newConnection != null)
                return Daldevel.Utils.StringUtils.NullToEmpty(ConnectionManager.ExtractPassword(newConnection, false)) != Daldevel.Utils.StringUtils.NullToEmpty(ConnectionManager.ExtractPassword(oldConnection, false));
            return false;
        }

        private static bool HasPermissionStampChanged(Business.Connection oldConnection, Business.Connection newConnection)
        {
            // `string.Compare` treats two null stamps as equal and a null stamp as different from
            // a non-null one.
            if (oldConnection != null && newConnection != null)
                return string.Compare(oldConnection.Security.GetPermissionStamp(), newConnection.Security.GetPermissionStamp(), StringComparison.InvariantCulture) != 0;
            return false;
        }

        /// <summary>
        /// The ping runs inside the wait-progress call through the state object. The caller's
        /// `vpnResult` goes in and is read back afterwards, so any update the ping makes reaches
        /// the caller. If there is no host, nothing is pinged and the result is false.
        /// </summary>
        private static bool PingVPN(Business.Connection connection, ref Business.VpnResult vpnResult)
        {
            ConnectionManager.VpnPingState state = new ConnectionManager.VpnPingState();
            state.Connection = connection;
            if (string.IsNullOrEmpty(ConnectionTypeManager.GetHost(state.Connection)))
            {
                LogManager.LogInfo(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToDetectTheHostAvailability);
                return false;
            }
            state.IsOnline = false;
            state.VpnResult = vpnResult;
            Kernel.UIService.ShowWaitProgress(Daldevel.RemoteDesktopManager.Properties.MsgResources.PingForVPN, new Action(state.Ping));
            vpnResult = state.VpnResult;
            return state.IsOnline;
        }

        /// <summary>
        /// Returns false only when the user cancels the Ask selection. Every other path returns
        /// true, including when no alternate host answers.
        /// </summary>
        private static bool ResolveAlternateHost(Business.Connection connection)
        {
            if (!Daldevel.Utils.ArrayUtils.IsNullOrEmpty(connection.AlternateHostList))
            {
                // Candidates are the main host first, then each alternate in order, after variable
                // replacement, with empty results dropped. For example, main "a" with alternates
                // "" and "b" gives ["a", "b"].
                List<string> hosts = new List<string>();
                string mainHost = VariableManager.ReplaceVariables(connection.HostFull, connection, 0, true);
                if (!string.IsNullOrEmpty(mainHost))
                    hosts.Add(mainHost);
                foreach (string alternateHost in connection.AlternateHostList)
                {
                    string resolvedHost = VariableManager.ReplaceVariables(alternateHost, connection, 0, true);
                    if (!string.IsNullOrEmpty(resolvedHost))
                        hosts.Add(resolvedHost);
                }
                // A choice is made only when at least two candidates exist. The one exception is
                // Ask mode with custom hosts allowed, where even a single candidate still prompts.
                if (hosts.Count >= 2 || (connection.AlternateHostAllowCustomHost && connection.AlternateHostMode == AlternateHostMode.Ask))
                {
                    switch (connection.AlternateHostMode)
                    {
                        case AlternateHostMode.FirstOnline:
                        case AlternateHostMode.FirstOnlineAndRecheckOnError:
                            // `FirstOnlineAndRecheckOnError` switches the ping method to
                            // `RecheckAndClearHostOnError`; `FirstOnline` uses a plain ping.
                            PingConnectionMethod pingConnectionMethod = PingConnectionMethod.Ping;
                            if (connection.AlternateHostMode == AlternateHostMode.FirstOnlineAndRecheckOnError)
                                pingConnectionMethod = PingConnectionMethod.RecheckAndClearHostOnError;
                            string onlineAlternateHostList = PingManager.IsOnlineAlternateHostList(connection, hosts, pingConnectionMethod);
                            // When no candidate is reported online, `HostFull` keeps its current
                            // value.
                            if (!string.IsNullOrEmpty(onlineAlternateHostList))
                            {
                                connection.HostFull = onlineAlternateHostList;
                                break;
                            }
                            break;
                        case AlternateHostMode.Ask:
                            // The picked string becomes `HostFull` directly, so with custom hosts
                            // allowed it may be text that is not in the list.
                            string host = Kernel.UIService.ShowSelectFromStringList(ConnectionManager.Host, Daldevel.RemoteDesktopManager.Properties.MsgResources.SelectADestination, hosts.ToArray());
                            if (!string.IsNullOrEmpty(host))
                            {
                                connection.HostFull = host;
                                break;
                            }
                            return false;
                    }
                }
            }
            return true;
        }

        private static Business.Connection[] FilterConnections(Business.Connection[] connections, bool applySecurity = true)
        {
            // A null or empty array is returned as is.
            if (connections != null && connections.Length != 0)
            {
                // Cache removals always apply. When `applySecurity` is true, two security filters
                // follow and group expansion runs last, so only entries that passed the filters
                // are expanded.
                connections = ConnectionManager.RemoveCacheRemovals(connections);
                if (applySecurity)
                {
                    connections = ConnectionManager.FilterListWithSecurity(connections, false);
                    connections = SecurityRoleManager.FilterSecurity(connections);
                    connections = ConnectionManager.ExpandGroups(connections);
                }
            }
            return connections;
        }

        private static void ApplyDefaultDisplayMode(Business.Connection connection)
        {
            // Only Remote Desktop connections are affected.
            if (connection.ConnectionType != ConnectionType.RemoteDesktop)
                return;
            // When the global option is `ForceFullScreen`, the connection keeps its own display
            // mode and monitor.
            if (OptionManager.Options.RDPDisplayMode != ConnectionDisplayMode.ForceFullScreen)
            {
                connection.DisplayMode = OptionManager.Options.RDPDisplayMode;
                connection.DisplayMonitor = OptionManager.Options.RDPDisplayMonitor;
            }
        }

        private static void ApplyDomainOverride(Business.Connection connection)
        {
            // The method returns early when there is no override (the flag is off and the type is
            // `Inherit`) or when there is no host. The `&&` binds before the `||`.
            if (!connection.DomainHostOverride && connection.DomainOverrideType == DomainOverrideType.Inherit || string.IsNullOrEmpty(connection.Host))
                return;
            string hostName = PingManager.GetHostName(connection.Host, true);
            if (string.IsNullOrEmpty(hostName))
                return;
            // The `DomainHostOverride` flag takes precedence over the type and behaves like
            // `Host`. The domain is derived from the resolved host name, and an empty lookup
            // leaves `HostDomain` unchanged.
            if (connection.DomainHostOverride || connection.DomainOverrideType == DomainOverrideType.Host)
            {
                string hostDomain = ConnectionManager.GetHostDomain(hostName);
                if (!string.IsNullOrEmpty(hostDomain))
                    connection.HostDomain = hostDomain;
                return;
            }
            // For NetBIOS with an empty meta-information domain, control falls through to the
            // Kerberos test, which fails, so nothing is set.
            if (connection.DomainOverrideType == DomainOverrideType.NetBIOS)
            {
                if (!string.IsNullOrEmpty(connection.MetaInformation.Domain))
                {
                    connection.HostDomain = connection.MetaInformation.Domain;
                    return;
                }
            }
            if (connection.DomainOverrideType != DomainOverrideType.Kerberos)
                return;
            // In Kerberos mode, the domain comes from the user name, not from the host.
            string userDomain = DomainManager.GetDomain(connection.HostUserName);
            if (string.IsNullOrEmpty(userDomain))
                return;
            connection.HostDomain = userDomain;
        }
    }
}
