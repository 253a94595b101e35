/*
 * Keeps connection entries usable at run time: it turns a stored connection into one that is ready
 * to execute, re-reads entries after the data source cache is refreshed, saves entries with audit
 * stamps to the chosen data source, resets per-type options and orders entries for display.
 * Prepare runs its steps in a fixed order: VPN inheritance, overrides, credentials, alternate
 * host, internal variables, per-type preparation, then variables. Most members work on the shared
 * DataSource and ConnectionsCache of the partial class. The refresh methods reload first and then
 * look entries up again by ID and GroupMain, so callers get the current instances rather than the
 * ones they passed in.
 */
using System;
using System.Collections.Generic;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// Takes the connection and applies Credentials and variables. Credentials are replaced according to the connection credential mode
        /// </summary>
        /// <param name="connection">A connection to execute.</param>
        /// <param name="applyCredentials">True, if credentials </param>
        /// <param name="copy">If true, a copy of the connection is made before applying credentials</param>
        public static Connection Prepare(Connection connection, bool applyCredentials, bool applyAlternate, bool applyVPN, bool copy = true, bool applyOverrideCredentials = true, CredentialResolveMode credentialResolveMode = CredentialResolveMode.OnlyIfUsingConnectionCredentials)
        {
            // A null connection yields null rather than an exception, so callers must handle a
            // null result; a failed alternate-host resolution below also returns null.
            if (connection == null)
                return null;

            // When copy is false, every later step writes into the caller's instance, so the
            // stored entry itself receives resolved credentials and variables.
            if (copy)
                connection = connection.Copy();

            // Inherited VPN settings are applied before the credential step, which reads
            // connection.VPN.Application and VPNCredentialConnectionID.
            if (applyVPN && connection.VPN.Mode == VPNMode.UseSettingsFromHierarchy)
            {
                VPNManager.ApplyInheritedVPN(connection);
            }

            ConnectionOverrideManager.ApplyOverride(connection, OverrideMode.AllItems, applyOverrideCredentials);

            // Only the main credential call uses the caller's credentialResolveMode; each
            // secondary call (VPN, gateway, data entry, send-key, proxy) passes
            // IgnoreConnectionCredential and fills its own destination fields.
            if (applyCredentials)
            {
                CredentialTypeManager.PrepareCredentials(connection, connection.CredentialConnectionID, CredentialRepositoryDestination.UsernameAndPassword, null, credentialResolveMode);

                // VPN credentials are resolved only for the two listed VPN applications; with any
                // other VPN application the VPN username and password are left untouched.
                switch (connection.VPN.Application)
                {
                    case VPNApplication.OpenFortiClient:
                    case VPNApplication.Pulse:
                        {
                            CredentialTypeManager.PrepareCredentials(connection, connection.VPN.VPNCredentialConnectionID, CredentialRepositoryDestination.VPNUsernameAndPassword, connection.VPN.PrivateVaultSearchString, CredentialResolveMode.IgnoreConnectionCredential);
                            break;
                        }
                }

                CredentialTypeManager.PrepareCredentials(connection, connection.RDP.GatewayCredentialConnectionID, CredentialRepositoryDestination.UsernameAndPassword, connection.RDP.GatewayPrivateVaultSearchString, CredentialResolveMode.IgnoreConnectionCredential);
                CredentialTypeManager.PrepareCredentials(connection, connection.DataEntry.CredentialConnectionID, CredentialRepositoryDestination.UsernameAndPassword, null, CredentialResolveMode.IgnoreConnectionCredential);
                CredentialTypeManager.PrepareCredentials(connection, connection.DataEntry.SendKeyCredentialConnectionID, CredentialRepositoryDestination.SendKeyUsernameAndPassword, null, CredentialResolveMode.IgnoreConnectionCredential);
                CredentialTypeManager.PrepareCredentials(connection, connection.Putty.ProxyCredentialConnectionID, CredentialRepositoryDestination.ProxyUsernameAndPassword, null, CredentialResolveMode.IgnoreConnectionCredential);
            }

            // Alternate host resolution runs after credentials and before variables, so variables
            // are expanded on the host it settles on.
            if (applyAlternate)
            {
                if (!ResolveAlternateHost(connection))
                    return null;
            }

            VariableManager.ApplyInternalVariable(connection);

            // Only AmazonS3, Chrome and OdbcDataBase get extra per-type preparation; every other
            // type goes straight to variable expansion.
            switch (connection.ConnectionType)
            {
                case ConnectionType.AmazonS3:
                    PrepareAmazonS3(connection);
                    break;
                case ConnectionType.Chrome:
                    PrepareChrome(connection);
                    break;
                case ConnectionType.OdbcDataBase:
                    PrepareODBC(connection);
                    break;
                default:
                    break;
            }

            // The typing macro is saved before ApplyVariables and copied onto the returned object
            // afterwards, so the result carries the macro text it had before expansion, whatever
            // ApplyVariables does to that field.
            string tempValue = connection.Events.AfterConnectionTypingMacro;

            var newConnection = VariableManager.ApplyVariables(applyMacro: true, creds: true, connection: connection, applyGlobaux: true);

            newConnection.Events.AfterConnectionTypingMacro = tempValue;

            // The returned object comes from ApplyVariables and may be a different instance from
            // the one prepared above.
            return newConnection;
        }

        /// <summary>
        /// Forces a connection DataSource refresh based on the provided connection paramter.
        /// </summary>
        /// <param name="connection">Connection to be refreshed, its parent of the connection to be refresh if the paramter is null.</param>
        /// <remarks>
        /// This method do not reset the cache of all connections. Instead, it reset the cache of all connections
        /// located under connection's parent, or the root is the parent is null.
        /// </remarks>
        public static RefreshConnectionResult RefreshConnections(Connection connection)
        {
            // A null argument refreshes everything and returns a result that holds only the
            // refresh flag, with no entries.
            if (connection == null)
                return new RefreshConnectionResult(RefreshConnections());

            // An entry without a parent is refreshed through the array overload using the entry
            // itself.
            if (connection?.Parent == null)
            {
                return RefreshConnections(new Connection[] { connection });
            }

            // For an entry with a parent, the parent is refreshed, then the entry is looked up
            // again by ID and GroupMain; if it no longer exists after the reload, the result
            // carries a null connection.
            return new RefreshConnectionResult(RefreshConnections(new Connection[] { connection.Parent }).HasRefreshed, FindConnection(connection.ID, connection.GroupMain));
        }

        /// <summary>
        /// Updates the provided list of <see cref="Connection"/>.
        /// </summary>
        /// <param name="connectionList">Connections to update.</param>
        /// <returns>List of updated <see cref="Connection"/>.</returns>
        /// <remarks>Only shallow entries are updated. Entries are not refreshed against the data source.</remarks>
        public static RefreshConnectionResult RefreshConnections(Connection[] connectionList)
        {
            // The whole data source is refreshed once before any lookup, so each FindConnection
            // below reads the reloaded cache. connectionList and its elements must not be null.
            bool hasRefreshed = RefreshConnections();
            List<Connection> updatedEntries = new List<Connection>();

            for (int i = 0; i < connectionList.Length; i++)
            {
                Connection curr = connectionList[i];

                // Virtual MetaInformation groups are passed through as they are instead of being
                // looked up by ID.
                if (curr.ConnectionType == ConnectionType.MetaInformation && curr.GroupDetails.IsVirtual)
                {
                    updatedEntries.Add(curr);
                    continue;
                }

                Connection updatedEntry = FindConnection(curr.ID, curr.GroupMain);

                // Entries that cannot be found after the reload are dropped, so the returned array
                // can be shorter than the input; for example, three inputs with one deleted entry
                // give two results.
                if (updatedEntry != null)
                {
                    updatedEntries.Add(updatedEntry);
                }
            }

            return new RefreshConnectionResult(hasRefreshed, updatedEntries.ToArray());
        }

        /// <summary>
        /// Force instances count refresh (number of active connection) by connection.
        /// </summary>
        public static void RefreshCounts()
        {
            RefreshOpenedConnectionCounts();
        }

        /// <summary>
        /// Reset the data source rename detection.
        /// </summary>    
        public static void RefreshDatasourceID()
        {
            // Each cached connection is stamped with the current DataSource.ID.
            foreach (var connection in ConnectionsCache)
            {
                connection.DataSourceID = DataSource.ID;
            }
        }

        /// <summary>
        /// Reset data source caching option.
        /// </summary>
        public static void RefreshDataSourceSettings()
        {
            // The instance read here is the one unregistered; RegisterDataSource then reads the
            // DataSource property again, and settings policies are reapplied after the new
            // registration.
            var dataSource = DataSource;

            UnregisterDataSource(dataSource);
            RegisterDataSource(DataSource);
            DataSourceManager.ProcesDataSourceSettingsPolicies();
        }

        /// <summary>
        /// Reset all connection DataSource.
        /// </summary>
        /// <remarks>Call this method when associated variable or log source are changed.</remarks>
        public static void ResetCache()
        {
            // Clearing loadedDataSourceID together with the data source, group and role caches
            // means the next access reloads all of them.
            loadedDataSourceID = null;

            DataSource.ResetConnectionCache();
            GroupInfoManager.ResetCache();
            RoleManager.ResetCache();
        }

        /// <summary>
        /// Restore the connections ID.
        /// </summary>
        public static void RestoreConnections(Connection[] newConnections)
        {
            // The before and after events bracket the data source call, so handlers see the same
            // newConnections array on both sides of the restore.
            RaiseOnBeforeRestoreConnections(null, false, null, newConnections);

            DataSourceProxy(DataSource, delegate (BaseConnectionDataSource dataSorce)
            {
                dataSorce.RestoreConnections(newConnections);
            });

            RaiseOnAfterRestoreConnections(null, false, null, newConnections);
        }
        /// <summary>
        /// Saves a connection.
        /// </summary>
        /// <param name="connectionDataSource">The data source to which the connection will be saved.</param>
        /// <param name="connection">The connection to save</param>
        public static void SaveConnection(BaseConnectionDataSource connectionDataSource, Connection connection, Connection original = null, ConnectionDataSourceDestination destination = ConnectionDataSourceDestination.CurrentDataSourceOrPrivate, bool refreshTreeWhenOffline = true)
        {
            if (connection == null)
            {
                return;
            }

            // With CurrentDataSourceOrPrivate, the private data source replaces the argument only
            // while PrivateConnectionManager.IsCurrent; Private always replaces it; any other
            // destination keeps the data source that was passed in.
            if (destination == ConnectionDataSourceDestination.CurrentDataSourceOrPrivate)
            {
                if (PrivateConnectionManager.IsCurrent)
                {
                    connectionDataSource = PrivateConnectionManager.PrivateDataSource;
                }
            }
            else if (destination == ConnectionDataSourceDestination.Private)
            {
                connectionDataSource = PrivateConnectionManager.PrivateDataSource;
            }

            // The offline path returns before the expiry check and before the audit stamps below,
            // so neither applies to offline saves.
            if (OfflineManager.IsOffline)
            {
                SaveConnectionOffline(connectionDataSource, connection, refreshTreeWhenOffline);
                return;
            }

            // An expired data source shows the subscription message and saves nothing.
            if (connectionDataSource.IsExpired)
            {
                UIService.ShowExpiredSubscriptionMessage();
                return;
            }

            // Audit stamps use UTC. An empty CreatedBy marks a new entry only if the ID is not
            // already known; an entry with an empty CreatedBy that is found gets no stamp at all.
            // An entry with CreatedBy set gets UpdatedBy and UpdateDateTime instead.
            if (string.IsNullOrEmpty(connection.CreatedBy))
            {
                if (FindConnection(connection.ID, null) == null)
                {
                    connection.CreatedBy = SecurityManager.CurrentWindowsUserName;
                    connection.CreationDateTime = DateTime.UtcNow;
                }
            }
            else
            {
                connection.UpdatedBy = SecurityManager.CurrentWindowsUserName;
                connection.UpdateDateTime = DateTime.UtcNow;
            }

            // The entry is saved first, then its embedded data, then the info on any open sessions
            // is updated, and finally property-change listeners are notified.
            SaveConnection(connection, original, connectionDataSource);

            SaveEmbeddedConnection(connection, connection.EmbeddedDataInfo, connectionDataSource);
            OpenedConnectionManager.UpdateConnectionInfo(connection);

            OnPropertyChanged();
        }

        /// <summary>
        /// Saves the data source settings properties.
        /// </summary>
        public static void SaveDataSourceSettings(DataSourceSettings newDataSourceSettings)
        {
            // Refreshing after the save re-registers the data source so the new settings and their
            // policies take effect.
            DataSource.SaveDataSourceSettings(newDataSourceSettings);
            RefreshDataSourceSettings();
        }

        /// <summary>
        /// Select a serial number inside a list of serial number.
        /// </summary>
        /// <param name="connectionName">Connection name.</param>
        /// <param name="serials">List of available serial number.</param>
        /// <returns>Chosen serial number.</returns>
        public static string SelectSerial(string connectionName, string serials)
        {
            // Blank and whitespace-only lines are skipped, but kept lines are added untrimmed,
            // surrounding spaces included.
            string[] collectionOfLines = StringUtils.SplitLines(serials);
            List<string> availableSerials = new List<string>();

            foreach (string line in collectionOfLines)
            {
                if (!string.IsNullOrEmpty(line.Trim()))
                    availableSerials.Add(line);
            }

            // A serial is returned only when exactly one non-blank line remains: "\nABC\n  \n"
            // gives "ABC", while an empty input or "A\nB" gives null.
            if (availableSerials.Count == 0)
                return null;

            if (availableSerials.Count == 1)
                return availableSerials[0];

            return null;
        }

        /// <summary>
        /// Force an update of  connection options by connection type.
        /// </summary>
        /// <param name="connection">Connection to update.</param>
        /// <param name="type">New connection type.</param>
        public static void SetDefaultOptions(Connection connection, ConnectionType type)
        {
            // The first block resets options shared by all types, whatever the new type is;
            // type-specific blocks then override some of them.
            if (connection == null)
                return;
            #region ---CONNECTION TYPE DEPENDENT OPTIONS---

            connection.Ftp.Application = OptionManager.Options.DefaultFtpApplication;
            connection.RDP.UseDefaultCredentials = false;
            connection.VNC.VNCType = OptionManager.Options.DefaultVNCApplication;
            connection.UsesWebBrowserApplication = false;
            connection.WebBrowserApplication = OptionManager.Options.DefaultWebBrowserApplication;
            connection.RDP.RedirectDirectX = false;
            // Every RDP device redirection flag is cleared for all types, not only for RDP types.
            connection.RDP.RedirectDevicesAll = false;
            connection.RDP.RedirectDevicesClipboard = false;
            connection.RDP.RedirectDevicesDisks = false;
            connection.RDP.RedirectDevicesDrives = false;
            connection.RDP.RedirectDevicesPrinters = false;
            connection.RDP.RedirectDevicesSerialPorts = false;
            connection.RDP.RedirectDevicesVideoCapture = false;

            if (type == ConnectionType.RemoteDesktop || type == ConnectionType.RemoteDesktopConsole)
                connection.DisplayMode = ConnectionDisplayMode.FullScreen;

            if (type == ConnectionType.RemoteDesktop || type == ConnectionType.Vnc || type == ConnectionType.RemoteDesktopConsole || type == ConnectionType.VMwareHorizonView)
                connection.OpenEmbedded = OptionManager.Options.DefaultOpenEmbedded;

            if (type == ConnectionType.Vnc)
            {
                connection.VNC.VNCEmbeddedType = VNCEmbeddedType.Windows;
            }
            else if (type == ConnectionType.RemoteDesktop || type == ConnectionType.RemoteDesktopConsole)
            {
                connection.RDP.VideoPlaybackMode = RDPVideoPlaybackMode.None;
                connection.RDP.NetworkLevelAuthentication = true;
                connection.UsesSerialPorts = false;
                connection.RDP.SpanMultipleScreen = false;
                connection.LogMeIn.WebBrowserApplication = OptionManager.Options.DefaultLogMeInApplication;
            }
            else if (type == ConnectionType.TeamViewer)
            {
                connection.WebBrowserApplication = WebBrowserApplication.None;
                connection.DisplayMode = ConnectionDisplayMode.FullScreen;
            }

            // The Seamless_Connection settings apply only in the enterprise edition; in other
            // editions this type receives only the shared resets.
            if (type == ConnectionType.Seamless_Connection && RegistrationManager.IsEnterpriseEdition)
            {
                connection.DisplayMode = ConnectionDisplayMode.FullScreen;
                connection.RDP.EnableClipboard = false;
                connection.RDP.RedirectDevicesAll = false;
                connection.RDP.RedirectDevicesClipboard = false;
                connection.RDP.RedirectDevicesDisks = false;
                connection.RDP.RedirectDevicesDrives = false;
                connection.RDP.RedirectDevicesPrinters = false;
                connection.RDP.RedirectDevicesSerialPorts = false;
                connection.RDP.RedirectDevicesVideoCapture = false;
                connection.SubMode = 5;
            }

            // Desktop composition is turned off for every type.
            connection.DesktopComposition = false;

            if (type == ConnectionType.AMT)
            {
                connection.Tools.IntelAMTIsSupported = true;
            }

            #endregion ---CONNECTION TYPE DEPENDENT OPTIONS---
        }

        /// <summary>
        /// Sorts the collection of data source connection entries based on their group, type and name.
        /// </summary>
        /// <returns>The sorted <see cref="IComparer{T}"/>.</returns>
        public static int SortConnection(Connection x, Connection y)
        {
            // x == y also covers both arguments being null, which gives 0 before the one-sided
            // null checks; a null entry sorts before any non-null one.
            if (x == y)
                return 0;

            if (x == null)
                return -1;

            if (y == null)
                return 1;

            // Entries with the same ID in the same GroupMain are treated as equal, even when other
            // fields differ.
            if (x.ID == y.ID && x.GroupMain == y.GroupMain)
                return 0;

            // Entries with a group sort before entries without one; when both lack a group, the
            // comparison below compares two empty strings and gives 0.
            if (!string.IsNullOrEmpty(x.GroupMain) && string.IsNullOrEmpty(y.GroupMain))
                return -1;

            if (string.IsNullOrEmpty(x.GroupMain) && !string.IsNullOrEmpty(y.GroupMain))
                return 1;

            int comparison = String.Compare(StringUtils.NullToEmpty(x.GroupMain), StringUtils.NullToEmpty(y.GroupMain),
                StringComparison.CurrentCultureIgnoreCase);

            if (comparison != 0)
                return comparison;

            // Higher SortPriority comes first because the operands are reversed: x with 2 and y
            // with 1 gives 1.CompareTo(2) = -1, so x sorts before y.
            if (x.SortPriority != y.SortPriority)
                return y.SortPriority.CompareTo(x.SortPriority);

            // With UseDefaultSort, names are compared case-insensitively in the current culture
            // and the result is returned directly, so there is no connection-type tie-break on
            // that path.
            if (OptionManager.Options.UseDefaultSort)
                return String.Compare(StringUtils.NullToEmpty(x.NameFormatted), StringUtils.NullToEmpty(y.NameFormatted), StringComparison.CurrentCultureIgnoreCase);

            comparison = AlphaNumericComparator.Compare(StringUtils.NullToEmpty(x.NameFormatted), StringUtils.NullToEmpty(y.NameFormatted));

            if (comparison != 0)
                return comparison;

            // Entries with equal names are ordered by the numeric value of their ConnectionType
            // enum; if the types also match, the 0 from the name comparison is returned.
            if (x.ConnectionType != y.ConnectionType)
                return x.ConnectionType.CompareTo(y.ConnectionType);

            return comparison;
        }
    }
}
