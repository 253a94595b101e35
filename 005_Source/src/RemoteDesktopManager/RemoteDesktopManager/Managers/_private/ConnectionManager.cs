/*
 * These static helpers on the partial connection manager keep connection records, the shared
 * connection cache and the current data source in step. UpdateDocument writes a changed document
 * path back into a connection, either as stored file bytes or as a recorded name, then saves it
 * through the data source. Other helpers remove or add cache entries, filter search results by the
 * data source's active filters, and fill in clear-text passwords and password history. The rest
 * decide, often by prompting the user, whether VPN setup, an already-open session or offline mode
 * lets a connection go ahead; groupsByName, virtualGroupsByName and rootVirtualGroup are shared
 * fields of the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Options;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        #region Methods

        #region public methods

        /// <summary>
        /// A null or empty path leaves the connection untouched. In every other case the method
        /// returns early unless it reaches a save.
        /// </summary>
        public static void UpdateDocument(Connection connection, string path)
        {
            string filename = null;

            if (string.IsNullOrEmpty(path))
                return;

            // When the document is saved to the database, its contents are re-read and saved each
            // time, even if the file name has not changed.
            if (connection.Document.DocumentType == DocumentConnectionType.SaveToDatabase)
            {
                connection.Document.Data = FileUtils.ReadAllBytes(path);
                connection.Document.Filename = Path.GetFileName(path);
                SaveConnection(DataSourceManager.DataSource, connection);
                return;
            }

            var embeddedInfo = new EmbeddedDataInfo(path, string.Empty);

            // Nothing is saved if the embedded-data handler fails or the connection is no longer a
            // Document connection after handling.
            if (!OpenEmbeddedDataHandler(connection, embeddedInfo, DataSourceManager.DataSource) || connection.ConnectionType != ConnectionType.Document)
                return;

            filename = Path.GetFileName(path);

            // This skips a redundant save when the stored name already equals either the bare file
            // name or the full path, so "a.pdf" or the full path to a.pdf both count as unchanged.
            if (connection.Document.Filename == filename || connection.Document.Filename == path)
                return;

            // Database data mode keeps the full path; any other mode keeps only the file name.
            if (connection.Document.DocumentDataMode == DocumentDataMode.Database)
            {
                connection.Document.Filename = path;
            }
            else
                connection.Document.Filename = filename;

            SaveConnection(DataSourceManager.DataSource, connection);
        }

        internal static void DeleteByScheduledTaskConnectionId(Guid id)
        {
            // An empty ID is ignored. Otherwise every cached entry with that ID is removed,
            // duplicates included.
            if (id == Guid.Empty)
                return;

            connectionCache.RemoveAll(x => x.ID == id);
        }

        /// <summary>
        /// Removes from importConnections each connection in the group subtree of connectionToOpen
        /// and returns true if at least one was removed. It walks backwards so removals never shift
        /// entries not yet visited.
        /// </summary>
        internal static bool AddOnHandleAllConnection(Connection connectionToOpen, List<Connection> importConnections, bool shouldImport = false)
        {
            if (connectionToOpen == null || importConnections == null || importConnections.Count == 0)
                return false;

            // The trailing slash stops sibling groups from matching by prefix: "ServersOld" plus
            // slash does not start with "Servers" plus slash, although the raw strings would
            // match.
            var group = StringUtils.EnsureTraillingSlash(connectionToOpen.GroupMain);

            var foundConnection = false;

            for (int i = importConnections.Count - 1; i >= 0; i--)
            {
                var tmp = importConnections[i];

                // Entries already marked for removal from the cache are left in the list.
                if (tmp.IntelligentCacheAction == IntelligentCacheAction.RemoveFromCache)
                {
                    continue;
                }

                if (!tmp.GroupMain.StartsWith(connectionToOpen.Group) || !StringUtils.EnsureTraillingSlash(tmp.GroupMain).StartsWith(group))
                {
                    continue;
                }

                importConnections.Remove(tmp);
                foundConnection = true;

                // When importing, each removed connection is also disposed.
                if (shouldImport)
                {
                    tmp.Dispose();
                }
            }

            return foundConnection;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Every event adds the connection to the cache. Only an opening event also merges it into
        /// offline storage, with no data source given.
        /// </summary>
        private static void ConnectionEvent(Connection connection, bool open)
        {
            connectionCache.Add(connection);

            if (open)
            {
                OfflineManager.Merge(connection, (BaseConnectionDataSource)null);
            }
        }

        private static Connection[] FilterSearch(Connection[] connections)
        {
            // Null, empty or unfiltered input is returned as the same array instance; only active
            // filters produce a new array.
            if (ArrayUtils.IsNullOrEmpty(connections))
                return connections;

            if (DataSource.Filters.HasFilters == false)
                return connections;

            return connections.Where(conn => conn.IsFiltered(DataSource.Filters.ConnectionFilter)).ToArray();
        }

        private static void SetState(BaseConnectionDataSource dataSource, Connection connection)
        {
            if (connection == null)
                return;

            // Modes not listed here leave ClearTextPassword as it was.
            switch (DataSource.ClearTextPasswordMode)
            {
                case ClearTextPasswordMode.Empty:
                    connection.ClearTextPassword = string.Empty;
                    break;
                case ClearTextPasswordMode.Decrypt:
                    connection.ClearTextPassword = StringUtils.NullToEmpty(ConnectionTypeManager.GetHostPassword(connection, true));
                    break;
                case ClearTextPasswordMode.GetPasswordCallback:
                    connection.ClearTextPassword = StringUtils.NullToEmpty(dataSource.GetClearTextPassword(connection));
                    break;
            }

            // Password-list credential entries record their whole list. Other connections first
            // seed an empty history with OldPassword, then record the current host password.
            if (connection.ConnectionType == ConnectionType.CredentialEntry && connection.Credentials.CredentialType == CredentialResolverConnectionType.PasswordList)
            {
                connection.MetaInformation.SavePasswordHistory(connection.Credentials.PasswordList);
            }
            else
            {
                if (connection.MetaInformation.PasswordHistory.Length == 0)
                {
                    connection.MetaInformation.SavePasswordHistory(connection.OldPassword, true);
                }

                connection.MetaInformation.SavePasswordHistory(ConnectionTypeManager.GetHostPassword(connection, false), false);
            }

            // Child connections get the same seeding and current-password entry as a plain parent.
            foreach (var tmp in connection.Children)
            {
                if (tmp.MetaInformation.PasswordHistory.Length == 0)
                {
                    tmp.MetaInformation.SavePasswordHistory(tmp.OldPassword, true);
                }

                tmp.MetaInformation.SavePasswordHistory(ConnectionTypeManager.GetHostPassword(tmp, false), false);
            }

            GroupConnectionTypeManager.NormalizeGroup(connection);
        }

        /// <summary>
        /// Returns true to let the connection proceed. It returns false only when a matching open
        /// session is logged and the user declines the warning; any unmet precondition proceeds
        /// without a prompt.
        /// </summary>
        private static bool OpenConnectionIfAlreadyOpened(Connection connection)
        {
            if (connection == null)
                return true;

            if (!connection.Events.WarnIfAlreadyOpened)
                return true;

            if (DataSource.Log.IsSupported == false)
                return true;

            if (OfflineManager.IsOffline)
                return true;

            var logActiveConnections = DataSource.Log.GetOpenedConnectionInfo(connection.ID);

            if (logActiveConnections == null || logActiveConnections.Length == 0)
                return true;

            // Only the first logged open session is shown to the user.
            var username = logActiveConnections[0].Username;
            var loggedInUsername = logActiveConnections[0].LoggedUserName;
            var machineName = logActiveConnections[0].MachineName;
            var connectionUsername = logActiveConnections[0].ConnectionUsername;
            var prompt = logActiveConnections[0].Prompt;
            var dateTime = logActiveConnections[0].StartDateTime.GetValueOrDefault();
            var dtString = dateTime.ToString(FormatManager.GetDateTimeFormat(false, false));
            var pNameString = MsgResources.Dash;

            if (!UIService.ShowConnectionAlreadyOpenedConfirmation(connection, username, loggedInUsername, connectionUsername, machineName, dtString, prompt, pNameString))
                return false;

            // Once the user confirms, the earlier session is logged as manually closed if it
            // carries an ID.
            var connectionId = logActiveConnections[0].ConnectionID;

            if (connectionId.HasValue)
                LogManager.LogConnectionClosedManual(connectionId.Value);

            return true;
        }

        /// <summary>
        /// When no VPN application is set, this returns false. When the VPN is enabled but not
        /// open, it returns true before the mode is checked.
        /// </summary>
        private static bool LoadingMacTelnetDataSource(Connection connection, ref VpnResult vpnResult)
        {
            if (connection.VPN.Application == VPNApplication.None)
                return false;

            if (connection.VPN.Enabled && !VPNManager.IsOpened(connection))
                return true;

            switch (connection.VPN.Mode)
            {
                // This returns true only when opening the VPN fails.
                case VPNMode.AlwaysConnect:
                    return !OpenVpn(connection, ref vpnResult);

                case VPNMode.Prompt:
                    return UIService.ShowYesNoQuestionMessage(MsgResources.DoYouWantToOpenTheVPN) == DialogMessageResponse.Yes;

                case VPNMode.DetectNetworkAdapter:
                    // An empty adapter name gives false.
                    if (string.IsNullOrEmpty(connection.VPN.DetectNetworkAdapterName))
                    {
                        return false;
                    }

                    var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                    // This is true when no adapter has the configured name, including when the
                    // machine reports no adapters at all.
                    return networkInterfaces.All(x => x.Name != connection.VPN.DetectNetworkAdapterName);

                // A successful open gives false; a failed open falls back to asking the user.
                case VPNMode.ConnectThenPrompt:
                    if (OpenVpn(connection, ref vpnResult))
                    {
                        return false;
                    }

                    return UIService.ShowYesNoQuestionMessage(MsgResources.DoYouWantToOpenTheVPN) == DialogMessageResponse.Yes;
            }

            return false;
        }

        /// <summary>
        /// The VPN mode is saved and restored in finally, so any change made while evaluating does
        /// not persist, even on an exception. The VPN result is discarded.
        /// </summary>
        private static bool ExecPreConnectionMacAndVpn(Connection connection)
        {
            var vpnMode = connection.VPN.Mode;
            try
            {
                VpnResult vpnResult = null;
                return LoadingMacTelnetDataSource(connection, ref vpnResult);
            }
            finally
            {
                connection.VPN.Mode = vpnMode;
            }
        }

        /// <summary>
        /// Returns true only when the user agrees and the data source actually goes offline.
        /// </summary>
        private static bool ShouldWeContinueToTryTEndpointConnection(BaseConnectionDataSource dataSource)
        {
            if (!dataSource.PromptForOfflineMode)
                return false;

            if (dataSource.HasVerifiedPromptForOfflineMode)
                return false;

            if (!OfflineManager.OfflineModeAvailable(dataSource))
                return false;

            if (!SecurityManager.UserAllowOfflineMode)
                return false;

            // The flag is set before asking, so each data source prompts at most once, even when
            // the user answers no.
            dataSource.HasVerifiedPromptForOfflineMode = true;

            if (UIService.ShowYesNoQuestionMessage(MsgResources.DoYouWantToConnectInOfflineMode) != DialogMessageResponse.Yes)
                return false;

            OfflineManager.GoOffline(dataSource, true);

            if (!OfflineManager.IsOffline)
                return false;

            // Going offline marks the manager ready.
            IsReady = true;
            return true;
        }

        /// <summary>
        /// Resets the group lookups and the root virtual group.
        /// </summary>
        private static void PopulateDataSource()
        {
            groupsByName.Clear();
            virtualGroupsByName.Clear();
            rootVirtualGroup = null;
        }

        #endregion
        #endregion
    }
}
