/*
 * Adds connections to the active data source and opens connections by running them through a chain
 * of checks that ends with a connector. It also switches which data source is active.
 * AddConnection picks the target data source from the private connection and offline state. It
 * then updates the shared connection cache and persists the entry through ConnectionChanged.
 * OpenConnection works on a clone and returns null as soon as any check, prompt or preparation
 * step declines. The DataSource setter resets caches and raises a change event.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        /// <summary>
        /// Any entry with the same ID is replaced rather than duplicated. While offline, the entry
        /// is only recorded locally, and only when offline edits are allowed.
        /// </summary>
        public static void AddConnection(BaseConnectionDataSource connectionDataSource, Connection connection, bool isSharedTemplate)
        {
            if (PrivateConnectionManager.IsCurrent)
            {
                // Shared templates keep the caller's data source, while every other entry is
                // redirected to the private data source when private connections are current.
                bool isExportingToPrivateConnections = isSharedTemplate;
                if (!isExportingToPrivateConnections)
                {
                    var privateDataSource = PrivateConnectionManager.PrivateDataSource;

                    connectionDataSource = privateDataSource;
                }
            }

            // Offline adds are stamped as Added so the offline store can tell them apart, and the
            // method returns afterwards whether or not offline editing is allowed.
            if (OfflineManager.IsOffline)
            {
                if (OfflineManager.AllowOfflineEdit)
                {
                    connection.CreatedBy = SecurityManager.CurrentWindowsUserName;
                    connection.CreationDateTime = DateTime.UtcNow;
                    connection.OfflineAction = OfflineAction.Added;

                    // Private non-template entries go straight to ConnectionChanged. Everything
                    // else is recorded in the offline store and shown through the cache.
                    if (PrivateConnectionManager.IsCurrent && isSharedTemplate is false)
                    {
                        ConnectionChanged(connection, null, connectionDataSource);
                    }
                    else
                    {
                        OfflineManager.AddOrUpdate(connection, connectionDataSource);
                        connectionCache.ProcessConnectionsAdded(connection);
                    }

                    Kernel.UIService.LoadAllConnectionView(true);
                }

                return;
            }

            // When the manager is not ready, the add is dropped silently with no message.
            if (IsReady == false)
            {
                return;
            }

            if (OfflineManager.IsOffline)
            {
                return;
            }

            // An expired data source only shows the subscription message, and the connection is
            // not added.
            if (DataSource.IsExpired)
            {
                Kernel.UIService.ShowExpiredSubscriptionMessage();
            }
            else
            {
                // An existing entry with the same ID is removed from the cache and disposed first,
                // so re-adding an entry replaces it instead of leaving two with one ID.
                Connection duplicate = FindConnection(connection.ID);
                if (duplicate != null)
                {
                    connectionCache.ProcessConnectionsDeleted(duplicate);
                    duplicate.Dispose();
                }

                connection.SharedTemplate = isSharedTemplate;

                connection.CreatedBy = SecurityManager.CurrentWindowsUserName;
                connection.CreationDateTime = DateTime.UtcNow;

                // Top-level entries go to the cache or the private manager, but child entries are
                // only attached to their parent.
                if (connection.IsChild is false)
                {
                    if (PrivateConnectionManager.IsCurrent)
                    {
                        if (!isSharedTemplate)
                        {
                            PrivateConnectionManager.AddConnection(connection);
                        }
                    }
                    else
                    {
                        // Shared templates are kept out of the visible cache, yet they are still
                        // merged into the offline store.
                        if (!isSharedTemplate)
                        {
                            connectionCache.ProcessConnectionsAdded(connection);
                        }

                        OfflineManager.Merge(connection, null);
                    }
                }
                else
                {
                    connection.Parent.AddChild(connection);
                }

                // Persisting comes after the in-memory placement, and embedded data is saved to
                // the same data source as the entry.
                ConnectionChanged(connection, null, connectionDataSource);
                UpdateEmbeddedData(connection, connection.EmbeddedDataInfo, connectionDataSource);
            }
        }

        /// <summary>
        /// Steps run on a parentless deep clone, so changes made while preparing never reach the
        /// entry in the tree. A null return means the open stopped or was handed to the UI.
        /// </summary>
        public static ConnectionResult OpenConnection(Connection connection, OpenConnectionParameter parameter, IForm undockedWindow = null)
        {
            if (connection == null || parameter == null)
                return null;

            connection = connection.Clone(true, keepParent: false);

            if (!BeforeOpenConnection(connection, parameter.Mode))
                return null;

            if (!ConnectionStatusUIManager.ProcessStatus(connection, true))
                return null;

            // Entries that resolve to recording only with a DVL session are refused when this
            // application cannot record sessions.
            if (!SessionRecordingManager.SupportSessionRecording && SessionRecordingManager.ResolveSessionRecordingMode(connection) == SessionRecordingMode.OnlyWithDVLSession)
            {
                UIService.ShowErrorMessage(MsgResources.ThisSessionRequiresSessionRecordingItCannotBeOpenedFromThisApplication);
                return null;
            }

            if (UIService.FrmMain != null)
            {
                if (OptionManager.Options.ClearFilterOnOpenConnection)
                {
                    // Clearing a non-empty filter re-applies it, and the entry can then be
                    // selected so it is visible again.
                    if (!string.IsNullOrWhiteSpace(UIService.FrmMain.Filter))
                    {
                        UIService.FrmMain.Filter = string.Empty;
                        UIService.FrmMain.ApplyFilter();

                        if (OptionManager.Options.AutoFocusTabOnItemSelect)
                        {
                            ((IConnectionSource)UIService.FrmMain).SelectConnections(new[] { connection });
                        }
                    }
                }
            }

            // Groups, macros, connection groups and jump entries are run by the UI service instead
            // of a connector, so no result is returned.
            if (connection.ConnectionType == ConnectionType.Group ||
                connection.ConnectionType == ConnectionType.Macro ||
                connection.ConnectionType == ConnectionType.ConnectionGroup ||
                connection.ConnectionType == ConnectionType.Jump)
            {
                UIService.ExecuteEntry(connection, parameter.Mode);
                return null;
            }

            connection = PrepareConnection(connection);

            var descriptor = ConnectionTypeManager.Find(connection.ConnectionType, connection.ConnectionSubType);
            if (descriptor == null)
                return null;

            if (!Preparewebserver(connection))
                return null;

            // Preparation can return null, for example when credentials cannot be resolved, and a
            // null here ends the open. The third flag is false when the alternate host VPN runs
            // first, and the sixth flag is false in view-only modes.
            connection = Prepare(connection,
                true,
                !connection.AlternalteHostVPNBefore,
                true,
                false,
                !IsViewOnlyMode(parameter.Mode),
                CredentialResolveMode.Undefined);

            if (connection == null)
                return null;

            // Any entry that resolves a jump connection is refused with a message on this
            // platform.
            bool showJumpHostMessageBox = GetJumpConnection(connection) != null;
            if (showJumpHostMessageBox)
            {
                UIService.ShowMessage(string.Format(MsgResources.XAreIsSupportedOnAndroidAtThisTimeY, UIResources.lblJump, string.Empty));
                return null;
            }

            // When the descriptor cannot build a connector, the open ends with null.
            var oConnector = descriptor.CreateConnector(connection, parameter.Mode);
            if (oConnector == null)
            {
                if (showJumpHostMessageBox == false)
                {
                    return null;
                }
            }

            if (!EventManager.ExecuteOnConnectionInit(connection))
                return null;

            string prompt = null;

            if (showJumpHostMessageBox == false)
            {
                // The prompt text is kept for the opened-session log, and cancelling the prompt
                // aborts the open.
                prompt = GetMessageOpenSession(connection, out bool isCancelled);

                if (isCancelled)
                {
                    return null;
                }
            }

            VpnResult vpn = null;

            SetMacrosInitialState(connection);

            if (!EventManager.ExecuteOnBeforeConnect(connection))
                return null;

            // A true result from the pre-connection macro and VPN step stops the open.
            if (ExecPreConnectionMacAndVpn(connection))
                return null;

            // The ping runs only when the entry supports it, and an unreachable host can still be
            // opened if the user confirms.
            if (PingManager.CanCheckIsOnline(connection))
            {
                if (!PingManager.IsOnline(connection))
                {
                    if (!Kernel.UIService.ShowCustomConfirmationMessage(MsgResources.HostCouldNotBePingedContinueOpeningSession, UIResources.butContinue, UIResources.butCancel))
                        return null;
                }
            }

            oConnector.ApplyOpenConnectionMode(connection, parameter.Mode);

            // A null result skips logging and watching, but the MRU list and the after-connect
            // event below still run.
            ConnectionResult result = oConnector.Connect(connection, parameter.Mode, undockedWindow);
            if (result != null)
            {
                string message = BusinessResources.ConnectionDefaultMessage_OpenSession;

                if (connection.IsQuickConnect)
                {
                    message += BusinessResources.ConnectionDefaultMessage_OpenSessionQuickConnect;
                }

                LogConnectionOpenedInfo logInfo = new LogConnectionOpenedInfo(connection, DataSourceManager.DataSourceID, connection.RepositoryID, message, connection.HostUserName, result.ID)
                {
                    Prompt = prompt,
                    OpenConnectionMode = parameter.Mode,
                    IsEmbedded = (connection.OpenEmbedded && parameter.Mode != OpenConnectionMode.External) || parameter.Mode == OpenConnectionMode.Embedded,
                    SupportClose = GetBrokerSessionMode(connection, result) != BrokerSessionMode.None
                };

                LogManager.LogConnectionOpened(logInfo);

                // Only results with a process or a custom result are watched, so their close can
                // be tracked.
                if (result.Process != null || result is CustomConnectionResult)
                {
                    if (connection.VPN.CloseMode == VPNConnectionCloseMode.WhenSessionClose || connection.VPN.Application == VPNApplication.Pulse)
                        vpn = null;

                    OpenedConnectionManager.AddOpenedConnection(new ConnectionWatcher(result, vpn));
                }
            }

            MRUConnectionManager.Add(connection);

            EventManager.ExecuteOnAfterConnect(connection);

            if (result is not null)
            {
                result.AfterConnect();
            }

            return result;
        }

        /// <summary>
        /// Entries open one after another in array order, and only the last result is returned. If
        /// the last entry fails, the method returns null even when earlier ones opened.
        /// </summary>
        public static ConnectionResult OpenConnections(Connection[] connectionList, OpenConnectionMode openConnectionMode)
        {
            if (ArrayUtils.IsNullOrEmpty(connectionList))
                return null;

            ConnectionResult result = null;
            for (int i = 0; i < connectionList.Length; i++)
            {
                result = OpenConnection(connectionList[i], openConnectionMode);
            }

            return result;
        }

        /// <summary>
        /// The first data source is chosen lazily when none is set, and the getter returns null
        /// when no data sources exist.
        /// </summary>
        public static BaseConnectionDataSource DataSource
        {
            get
            {
                if (DataSources.Length == 0)
                    return null;
                if (dataSource == null)
                    dataSource = DataSources[0];
                return dataSource;
            }
            set
            {
                // Auto refresh is stopped before any check, so it stays off even when the value is
                // null or unchanged.
                autoRefreshTimer.Enabled = false;

                if (value == null || value == dataSource)
                {
                    return;
                }

                // An enterprise data source is rejected without an enterprise edition, and the
                // current source stays selected.
                if (value.IsEnterpriseDataSource)
                {
                    if (!RegistrationManager.IsEnterpriseEdition)
                    {
                        UIService.ShowFeatureNotSupported();
                        return;
                    }
                }

                try
                {
                    // The outgoing source is told it is unselected, and its cache is cleared
                    // before the swap.
                    if (dataSource != null)
                    {
                        dataSource.BeforeUnselect();
                        dataSource.ResetConnectionCache();
                    }

                    dataSource = value;

                    // Custom security is marked invalidated so that it is evaluated again for the
                    // new source.
                    if (SecurityManager.CustomSecurity != null)
                    {
                        SecurityManager.CustomSecurity.Invalidated = true;
                    }

                    // Saving states is suspended while the user and repository caches reset, and
                    // the finally block turns it back on even if a reset throws.
                    OptionManager.OptionExtension.DisableSaveStates();
                    try
                    {
                        dataSource.UserCancelled = false;

                        dataSource.RestUserCache();
                        RepositoryManager.ResetCache();
                    }
                    finally
                    {
                        OptionManager.OptionExtension.EnableSaveStates();
                    }
                }
                finally
                {
                    // The change event is raised whenever the swap was attempted, even after an
                    // exception, but not after the early returns above.
                    DataSourceManager.OnDataSourceChanged(dataSource, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Only code inside this class can set the flag, and outside code can only read it.
        /// </summary>
        public static bool RefreshingConnections { get => refreshingConnections; private set => refreshingConnections = value; }
    }
}
