/*
 * Gates how connections open and how a data source is loaded, checked and refreshed, as one part
 * of a static partial class whose state is shared across its parts. Before a connection opens, its
 * credentials are reset or filled according to the open mode. During a data source load, the code
 * checks whether the source is online, offers offline mode when it is not, and applies the
 * source's settings: an access flag, policies, a system message, a registration serial and a
 * version limit. The dictionary dataSourcesToRefresh holds a verified flag per data source. The
 * fields loadedDataSourceID and loadedRepositoryID record the last loaded source, so a refresh of
 * that same source can be detected. The timer tick turns the auto-refresh timer off while it
 * checks for or starts a refresh.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Services;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Timers;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        #region "Connection methods"

        /// <summary>
        /// Returns false when the user cancels the login dialog or the custom preparation fails.
        /// Otherwise it returns true, including for any mode not named in the switch, which leaves
        /// the connection untouched.
        /// </summary>
        static bool PrepareConnectionForOpening(Connection con, OpenConnectionMode openMode)
        {
            ///Reset alternate host
            switch (openMode)
            {
                //default
                case OpenConnectionMode.Default:
                    // Default mode only resets the alternate host mode, and all stored credentials
                    // stay as they are.
                    con.AlternateHostMode = AlternateHostMode.Default;
                    break;

                // These three modes first clear every stored credential and credential reference,
                // so the connection can open only with what is supplied below or by the host.
                case OpenConnectionMode.Normal:
                case OpenConnectionMode.AdminConsole:
                case OpenConnectionMode.Console:
                    //Host domain
                    con.HostDomain = string.Empty;
                    //Password
                    con.HostPassword = string.Empty;
                    //User name
                    con.HostUserName = string.Empty;
                    //CredentialConnection ID
                    con.CredentialConnectionID = string.Empty;
                    //Personal credential ID
                    con.PersonalConnectionID = string.Empty;
                    //Prompt credentials
                    con.PromptCredentials = true;

                    // For RDP with this option set, PromptCredentials stays true and no login
                    // dialog appears, so the credential prompt is left to the remote host.
                    if (con.ConnectionType == ConnectionType.RDP && OptionManager.Options.RDPOpenPromptCredentialHandleByHost)
                        break;

                    con.PromptCredentials = false;

                    // Otherwise the application asks for credentials itself. The dialog is
                    // pre-filled with the RDP user name and domain, and the password field starts
                    // blank.
                    IUserLoginResult userLoginResult = Kernel.UIService.ShowUserLogin(con.RDP.UserName, con.RDP.Domain, string.Empty);
                    if (userLoginResult.Cancel)
                        return false;

                    con.HostUserName = userLoginResult.UserName;
                    con.HostDomain = userLoginResult.Domain;
                    con.HostPassword = userLoginResult.Password;
                    break;
                case OpenConnectionMode.Custom:
                    // Custom mode is handed to the connection type manager, and a false result
                    // from it stops the opening.
                    bool ret = ConnectionTypeManager.PrepareCustomOpen(con);
                    if (!ret)
                        return false;
                    break;
            }

            return true;
        }

        #endregion

        #region "Refresh datasource methods"

        /// <summary>
        /// Prepare begin refresh for datasource
        /// </summary>
        /// <param name="ds">Datasource</param>
        static bool ProcessBeginRefreshDataSource(BaseConnectionDataSource ds)
        {
            // A data source seen for the first time is registered as true, so its first refresh
            // goes ahead. After that, this returns whatever SetDataSourceItemAsVerified last
            // stored for it.
            if (!dataSourcesToRefresh.ContainsKey(ds))
                dataSourcesToRefresh.AddOrUpdate(ds, true);

            return dataSourcesToRefresh[ds];
        }

        /// <summary>
        /// Process the datasource settings
        /// </summary>
        /// <param name="ds">Datasource</param>
        static bool ProcessDataSourceSetting(BaseConnectionDataSource ds)
        {
            // When no settings are loaded, none of the checks below run and the data source is
            // accepted.
            if (DataSourceSettings == null)
                return true;

            ///Not allowing android device
            if (!DataSourceSettings.AllowAccessAndroidRDM)
            {
                //Show messag
                Kernel.UIService.ShowWarningMessage(Properties.MsgResources.ConnectionRefusedTheDataSourceRefusesConnectionsFromTheAndroidRDMClient, false);

                //Return false
                return false;
            }

            //Process datasource settings policy
            DataSourceManager.ProcesDataSourceSettingsPolicies();

            //Process datasource message
            DataSourceManager.ProcessDataSourceSystemMessage(DataSourceSettings, ds);

            //Check for serial
            if (!string.IsNullOrEmpty(DataSourceSettings.Serial))
            {
                //Getting expiration date from current license key
                DateTime? expirationDate = RegistrationManager.GetExpirationDateFromSerial(OptionManager.Options.RegistrationSerial, true);
                //Getting expiration date from datasource settings
                DateTime? expirationDateFromDs = RegistrationManager.GetExpirationDateFromSerial(DataSourceSettings.Serial, false);

                //Check for valid date
                if (expirationDateFromDs.HasValue && (!expirationDate.HasValue || expirationDate.Value < expirationDateFromDs.Value))
                {
                    // The data source serial replaces the local one only if its expiration parses
                    // and is later than the local expiration, or if the local serial gives no date
                    // at all. Registration is then checked again.
                    OptionManager.Options.RegistrationSerial = DataSourceSettings.Serial;

                    //Check for serial
                    RegistrationManager.CheckRegistration(true);
                }
            }

            // Reaching this point means the access check passed, and the policies and system
            // message have been applied whether or not the serial changed.
            return true;
        }

        /// <summary>
        /// Timer event for refreshing the active datasource
        /// </summary>
        static void DataSourceRefreshTimer_Tick(object o, EventArgs e)
        {
            // The timer is turned off first so that a new tick cannot overlap this check or the
            // refresh it starts.
            bool isRefreshing = false;
            autoRefreshTimer.Enabled = false;

            try
            {
                // Returning here still runs the finally block, which turns the timer back on
                // because no refresh began.
                if (DataSource == null || !DataSource.NeedsAutoRefresh)
                    return;

                isRefreshing = true;
                // Once a refresh has been requested, the finally block leaves the timer off, so
                // this method does not restart it after a refresh.
                Kernel.UIService.RefreshView(false);
            }
            catch (Exception ex)
            {
                // Errors are logged without any UI. If the exception came from RefreshView,
                // isRefreshing is already true and the timer stays off.
                LogManager.LogSilentError(ex);
            }
            finally
            {
                if (!isRefreshing)
                    autoRefreshTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Set verified datasource item
        /// </summary>
        /// <param name="ds">Datasource</param>
        /// <param name="v">Value</param>
        static void SetDataSourceItemAsVerified(BaseConnectionDataSource ds, bool v)
        {
            // Overwrites the flag that ProcessBeginRefreshDataSource returns for this data source.
            dataSourcesToRefresh.AddOrUpdate(ds, v);
        }

        /// <summary>
        /// Check the maximal app version from data source settings
        /// </summary>
        /// <param name="clientVersion">Version to verify</param>
        /// <param name="link">Link to update</param>
        static bool CheckMinimumAppVersion(string clientVersion, string link)
        {
            // An invalid or empty configured version puts no limit on the client. Only a running
            // assembly version strictly greater than the configured one fails: running 2.1 against
            // 2.0 fails, while 2.0 against 2.0 passes.
            if (!Utils.VersionUtils.IsValid(clientVersion))
                return true;

            if (string.IsNullOrEmpty(clientVersion))
                return true;

            //Check app version and show warning message
            if (new Version(Kernel.SystemService.AssemblyVersion) > new Version(clientVersion))
            {
                // A custom message from the settings takes precedence over the formatted default,
                // which includes the configured version and the current data source name.
                if (string.IsNullOrEmpty(DataSourceSettings.MaximalMacVersionMessage))
                    Kernel.UIService.ShowWarningMessage(string.Format(Properties.MsgResources.DataSourceMaximalVersionCheckFailed, clientVersion, DataSource.Name), false);
                else
                    Kernel.UIService.ShowWarningMessage(DataSourceSettings.MaximalMacVersionMessage, false);

                // Only absolute http or https links are opened. Any failure to start the process
                // is swallowed, so it cannot change the check's result.
                if (!string.IsNullOrEmpty(link) && IsWebLink(link))
                {
                    try
                    {
                        Process.Start(link);
                    }
                    catch { }
                }

                // Administrators still see the warning but are let through, while everyone else
                // gets false.
                if (SecurityManager.IsAdministrator)
                    return true;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns normally only when the data source is online and the user has not cancelled; a
        /// null data source also returns silently. Every other path ends in
        /// UserCancelConnectionException, including a successful switch to offline mode.
        /// </summary>
        static void InternalLoadDataSourceAsync(BaseConnectionDataSource ds)
        {
            //Check if not null
            if (ds == null)
                return;


            //Check if the datasource working or available to be used
            var working = DataSourceManager.IsDataSourceOnline(ds);

            if (!working)
            {

                //Check for offline mode available
                var offLineModeAvailable = OfflineManager.OfflineModeAvailable(ds);

                // When offline mode is available, either the data source's auto-offline setting or
                // a Yes answer switches to offline mode. IsReady is set only if OfflineManager
                // then reports being offline.
                if (offLineModeAvailable)
                {
                    //Check for auto go offline from datasource setttings or if user accepted to go offline
                    if (ds.AutoGoOffline || Kernel.UIService.ShowYesNoQuestionMessage(Properties.MsgResources.TheDataSourceIsOfflineDoYouWantToConnectInOfflineMode) == DialogMessageResponse.Yes)
                    {
                        //set as verified
                        ds.HasVerifiedPromptForOfflineMode = true;

                        //Start offline mode
                        OfflineManager.GoOffline(ds, true);

                        //Is offline
                        if (OfflineManager.IsOffline)
                            IsReady = true;
                    }
                    else
                    {
                        //Show an error message and stop the loading process 
                        Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheDataSourceIsOffline, false);
                    }
                }
                else
                {
                    //Show an error message and stop the loading process 
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.TheDataSourceIsOffline, false);
                }

                //Cancel connection 
                throw new UserCancelConnectionException();
            }
            else
            {
                // A data source that is online but was cancelled by the user is stopped with the
                // same exception.
                if (ds.UserCancelled)
                {
                    //Cancel connection 
                    throw new UserCancelConnectionException();
                }
            }
        }

        /// <summary>
        /// Check for same datasource refress
        /// </summary>
        /// <param name="ds">Datasource</param>
        static bool CheckForSameDataSourceRefresh(BaseConnectionDataSource ds)
        {
            //Check for null datasouce
            if (ds == null)
                return false;

            //Check for empty loaded data source
            if (string.IsNullOrEmpty(loadedDataSourceID))
                return false;

            //Check for datasource id
            if (string.Equals(loadedDataSourceID, ds.ID.ToString(), StringComparison.Ordinal))
            {
                //Check for repository id
                if (string.Equals(loadedRepositoryID, ds.RepositoryID, StringComparison.Ordinal))
                {
                    // The source counts as the same only when both the data source ID, compared as
                    // a string, and the repository ID match ordinally, which is case-sensitive. A
                    // null data source or an empty loaded ID counts as different.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same steps as CheckMinimumAppVersion, with the same message source and the
        /// same administrator bypass.
        /// </summary>
        static bool CheckMinimumAppVersionWin(string clientVersion, string link)
        {
            if (!Utils.VersionUtils.IsValid(clientVersion))
                return true;

            if (string.IsNullOrEmpty(clientVersion))
                return true;

            //Check app version and show warning message
            if (new Version(Kernel.SystemService.AssemblyVersion) > new Version(clientVersion))
            {
                if (string.IsNullOrEmpty(DataSourceSettings.MaximalMacVersionMessage))
                    Kernel.UIService.ShowWarningMessage(string.Format(Properties.MsgResources.DataSourceMaximalVersionCheckFailed, clientVersion, DataSource.Name), false);
                else
                    Kernel.UIService.ShowWarningMessage(DataSourceSettings.MaximalMacVersionMessage, false);

                if (!string.IsNullOrEmpty(link) && IsWebLink(link))
                {
                    try
                    {
                        System.Diagnostics.Process.Start(link);
                    }
                    catch { }
                }

                if (SecurityManager.IsAdministrator)
                    return true;

                return false;
            }

            return true;
        }

        static bool IsWebLink(string link)
        {
            // TryCreate handles malformed input without throwing. Relative URIs, and schemes such
            // as file or mailto, are rejected.
            return Uri.TryCreate(link, UriKind.Absolute, out Uri uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
        #endregion

        #region "Method override datasource"
        /// <summary>
        /// Clear loaded datasource ids
        /// </summary>
        public static void ClearLoadedDataSource()
        {
            // With both IDs empty, the next call to CheckForSameDataSourceRefresh returns false,
            // so any data source is treated as new.
            loadedDataSourceID = string.Empty;
            loadedRepositoryID = string.Empty;
        }
        #endregion
        #region "Method connection"

        static bool ProcessOverriddenDataSourceConnections(BaseConnectionDataSource ds)
        {
            // Returns false without doing any work when CheckConnectionOverridesChanged reports no
            // change for this data source.
            if (!CheckConnectionOverridesChanged(ds))
                return false;

            // The using block scopes the named DebugStopwatch to the work that follows.
            using (DebugStopwatch timer = DebugStopwatchManager.Create("ProcessOverriddenDataSourceConnections", true))
            {
                //Get user override data for current datasource
                var conUserOverrideData = ds.Security.GetConnectionOverrides();
                // The user override data taken from the data source's security is stored as a
                // string on ConnectionOverrideManager.
                ConnectionOverrideManager.ConnectionUserOverridesSaverString = conUserOverrideData;
                connectionCache.ConnectionCache.ForEach(con =>
                {
                });

                return true;
            }
        }
        #endregion
    }
}
