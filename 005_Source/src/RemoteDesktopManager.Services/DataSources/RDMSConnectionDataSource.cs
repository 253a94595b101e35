/*
 * Handles the server-backed data source's logoff, offline-cache change detection, reachability
 * checks, two-factor re-verification and the forwarding of save requests to the server client.
 * Logoff clears the login state and, when asked, also clears the session state and the cached
 * credentials through ResetCredentialCache. The save methods turn business objects into server
 * models, send them through Client, and show an error dialog when the result is not Success. The
 * fields cachedServerInfo, cachePassword, LoginInfo and IsTwoFactorChecked are shared by the
 * logoff, reset, password-validation and two-factor methods. The Create methods supply the
 * server-specific sub data sources.
 */
using System;
using System.Security;
using System.Runtime.CompilerServices;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.Models;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Server.Managers;
using Daldevel.Utils;
using AttachmentInfo = Daldevel.Server.ApiWrapper.Models.AttachmentInfo;
using ConfigurationInfo = Daldevel.Server.ApiWrapper.Models.ConfigurationInfo;
using CredentialEntryInfo = Daldevel.Server.ApiWrapper.Models.CredentialEntryInfo;
using CredentialEntryMetadataInfo = Daldevel.Server.ApiWrapper.Models.CredentialEntryMetadataInfo;
using DataSourceSettingsInfo = Daldevel.Server.ApiWrapper.Models.DataSourceSettingsInfo;
using DomainEntryInfo = Daldevel.Server.ApiWrapper.Models.DomainEntryInfo;
using GatewayProfileInfo = Daldevel.Server.ApiWrapper.Models.GatewayProfileInfo;
using HandbookListInfo = Daldevel.Server.ApiWrapper.Models.HandbookInfo;
using LogInfo = Daldevel.Server.ApiWrapper.Models.LogInfo;
using ModuleConfigInfo = Daldevel.Server.ApiWrapper.Models.ModuleConfigInfo;
using MultipleLoginInfo = Daldevel.Server.ApiWrapper.Models.MultipleLoginInfo;
using ActionsConditionalOptions = Daldevel.RemoteDesktopManager.Business.ActionsConditionalOptions;
using StringUtils = Daldevel.Utils.StringUtils;
using DataSourcePermissionModel = Daldevel.Server.ApiWrapper.Models.DataSourcePermissionModel;
using SecurityManager = Daldevel.RemoteDesktopManager.Managers.SecurityManager;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
    {
        /// <summary>
        /// Calls Client.LogOff before the web client is reset and before LoginInfo is cleared. The
        /// cached two-factor info is cleared on every call. Session state, the authentication
        /// manager's logoff and the credential cache are cleared only when resetCredentials is
        /// true.
        /// </summary>
        public override void Logoff(bool resetCredentials = true)
        {
            Managers.LogManager.LogDebug("RDMSConnectionDataSource.Logoff", DebugLevel.Verbose);

            Client.LogOff();
            cachedServerInfo = null;
            IsLogged = false;
            Client.ResetWebClient();
            LoginInfo = null;

            Managers.LogManager.LogDebug("RDMSConnectionDataSource.Logoff ResetCredentialCache", DebugLevel.Verbose);
            ((RDMSSecuritySubDataSource)Security).ResetCachedUserTwoFactorInfo();

            if (resetCredentials)
            {
                var id = ID;

                // Session state is keyed by the data source ID in string form.
                DataSourceManager.RemoveSessionState(id.ToString());
                DataSourceAuthenticationManager.Logoff(this);

                ResetCredentialCache();
            }
        }

        /// <summary>
        /// After the base migration, a data source left in OfflineMigrationNeeded is moved to
        /// OfflineWithAutoReconnect. Every other offline mode is left as it is.
        /// </summary>
        public override void Migrate()
        {
            base.Migrate();

            if (OfflineMode == OfflineMode.OfflineMigrationNeeded)
            {
                OfflineMode = OfflineMode.OfflineWithAutoReconnect;
            }
        }

        /// <summary>
        /// If the base already marked the cache dirty, the flag stays set. If original is not this
        /// type, the flag is left unchanged. Otherwise the flag is set to true first, and each
        /// check that returns early leaves it true. The flag is cleared only when every
        /// login-related setting matches. For example, toggling only UseWindowsAuthentication
        /// reaches the final check, returns, and keeps the cache dirty.
        /// </summary>
        public override void OfflineCacheDirty(BaseConnectionDataSource original)
        {
            base.OfflineCacheDirty(original);

            if (IsOfflineCacheDirty)
            {
                return;
            }

            var originalRdms = original as RDMSConnectionDataSource;
            if (originalRdms == null)
            {
                return;
            }

            IsOfflineCacheDirty = true;

            if (originalRdms.PromptForPassword != PromptForPassword)
            {
                return;
            }

            if (originalRdms.PromptForUserName != PromptForUserName)
            {
                return;
            }

            // A true result from OriginalCompare is treated the same as a difference: the method
            // returns and the cache stays dirty.
            if (OriginalCompare(originalRdms.SafePassword, SafePassword))
            {
                return;
            }

            if (OriginalCompare(originalRdms.Server, Server))
            {
                return;
            }

            if (OriginalCompare(originalRdms.UserName, UserName))
            {
                return;
            }

            if (originalRdms.UseWindowsAuthentication != UseWindowsAuthentication)
            {
                return;
            }

            IsOfflineCacheDirty = false;
        }

        /// <summary>
        /// An empty Server returns false without any network call. PingOnlineMethod.None assumes
        /// the server is online. Otherwise the Server URL is probed. Any exception is logged
        /// silently and yields false.
        /// </summary>
        public override bool PingOnline()
        {
            try
            {
                if (string.IsNullOrEmpty(Server))
                {
                    return false;
                }

                if (PingOnlineMethod == PingOnlineMethod.None)
                {
                    return true;
                }

                return PingManager.IsUrlOnline(Server);
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
            }
            return false;
        }

        /// <summary>
        /// Works on a clone, so this instance's LoginInfo is not replaced. It logs in again with
        /// the current session's user name and password, then runs the two-factor requirement and
        /// validation steps. The result of Login2FAStep is returned.
        /// </summary>
        public override bool PromptForTwoFactorBeforeGoingOffline()
        {
            var con = (RDMSConnectionDataSource)Clone();

            var parameters = new LoginParameters
            {
                Version = Managers.ApplicationManager.Version,
                Client = Managers.ApplicationManager.Descriptor.ClientApplication.ToString(),
                Platform = Managers.ApplicationManager.Descriptor.ClientPlatform.ToString(),
                Password = StringUtils.FromSecureString(DataSourceManager.CurrentSessionState.Password),
                RepositoryID = RepositoryID
            };

            // The public IP is looked up only when security forces public IP validation. Otherwise
            // an empty string is sent.
            parameters.PublicIPAddress = !con.Security.ForcePublicIPValidation() ? "" : Daldevel.Utils.NetworkUtils.GetPublicIPAddress();
            parameters.LocalMachineName = Environment.MachineName;
            parameters.LocalUserName = SecurityManager.CurrentWindowsUserName;

            con.LoginInfo = con.Client.Login(DataSourceManager.CurrentSessionState.UserName, parameters);
            // The result is overwritten so that the two-factor steps below run whatever the server
            // answered.
            con.LoginInfo.Result = ServerLoginResult.TowFactorAuthenticationRequired;

            con.Login2FARequirementsStep(DataSourceManager.CurrentSessionState.UserName, StringUtils.FromSecureString(DataSourceManager.CurrentSessionState.Password), false, true);

            if (con.Login2FAStep(StringUtils.FromSecureString(DataSourceManager.CurrentSessionState.Password), DataSourceManager.CurrentSessionState.UserName, false, true))
            {
                return true;
            }

            return false;
        }

        public override void ResetConnectionCache()
        {
            base.ResetConnectionCache();
            cachedServerInfo = null;
        }

        /// <summary>
        /// Clears the logged user name, the cached password used by ValidateOldPassword, and the
        /// prompt override. Logoff calls this only when resetCredentials is true.
        /// </summary>
        public override void ResetCredentialCache()
        {
            LoggedUserName = null;
            cachePassword = null;
            overridePromptFor = false;
        }

        /// <summary>
        /// Requires LoginInfo to be set, because its ServerInfo is cleared directly. Logoff sets
        /// LoginInfo to null.
        /// </summary>
        public override void ResetServerInfoCache()
        {
            cachedServerInfo = null;
            LoginInfo.ServerInfo = null;
        }

        /// <summary>
        /// Connection overrides are reset before the base clears the rest of the user cache.
        /// </summary>
        public override void RestUserCache()
        {
            this.ResetConnectionOverrides();

            base.RestUserCache();
        }

        public override BaseResultEntity SaveBackupJob(BackupJobEntity backupJobEntity)
        {
            return Client.SaveBackupJob(backupJobEntity);
        }

        /// <summary>
        /// Returns null when the client returns no result. On a non-success result the error is
        /// shown, but Exists is still returned.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            using (DebugStopwatchManager.Create("RDMSConnectionDataSource.SaveEntry"))
            {
                var save = Client.SaveConnection(RDMSBusinessHelper.ToConnectionInfoEntity(this, connection, SecurityProviderManager.Provider));
                if (save == null)
                {
                    return null;
                }

                if (save.Result != SaveResult.Success)
                {
                    RDMOManager.ShowSaveResultError(save.Result, save.ErrorMessage);
                }

                return save.Exists;
            }
        }

        /// <summary>
        /// The override is stored under the current user info ID, or Guid.Empty when no ID is
        /// known.
        /// </summary>
        public override void SaveConnectionOverrides(string content)
        {
            var model = new ConnectionOverrideInfoEntity
            {
                ID = SecurityManager.UserInfoID ?? Guid.Empty,
                Data = content
            };

            Client.SaveConnectionOverride(model);
        }

        /// <summary>
        /// Returns true only on Success. Any other result is shown as an error and returns false.
        /// </summary>
        public override bool SaveConnections(Connection[] connections)
        {
            var save = Client.SaveConnections(RDMSBusinessHelper.ToConnectionInfos(this, connections, SecurityProviderManager.Provider));

            if (save.Result != SaveResult.Success) 
            { 
                RDMOManager.ShowSaveResultError(save.Result, save.ErrorMessage);
            }

            return save.Result == SaveResult.Success;
        }

        public override void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
        {
            Client.SaveDataSourceSettings(dataSourceSettings.ToDataSourceSettingsEntity());
        }

        /// <summary>
        /// Servers without the separate saving APIs use the base implementation. Otherwise only the
        /// permissions are packed into a DataSourcePermissionModel and sent.
        /// </summary>
        public override void SavePermissions(IPermissionsProvider permissionsProvider)
        {
            if (!ServerInfo.SupportsSeparateDataSourceSettingsSavingAPIs)
            {
                base.SavePermissions(permissionsProvider);
                return;
            }

            var model = new DataSourcePermissionModel();
            model.FillFromPermissions(permissionsProvider.Permissions);
            Client.SavePermissions(model);
        }

        /// <summary>
        /// While offline the setting is dropped, not queued.
        /// </summary>
        public override void SaveUserRoamingSettings(UserRoamingSettingType settingType, string cacheId, string data)
        {
            if (OfflineManager.IsOffline)
            {
                return;
            }

            var model = new UserRoamingSettingModel
            {
                SettingType = settingType,
                CacheID = cacheId,
                Setting = data
            };
            Client.SaveUserRoamingSetting(model);
        }

        /// <summary>
        /// Email is used only for the Email authentication type. Every other type falls through to
        /// SMS.
        /// </summary>
        public void SendValidationCode()
        {
            if (TwoFactorInfo.AuthenticationType == TwoFactorAuthenticationType.Email)
            {
                Client.SendValidationCodeEmail();
            }
            else
            {
                Client.SendValidationCodeSms();
            }
        }

        /// <summary>
        /// Stores the new password as a SecureString, which ValidateOldPassword later compares
        /// against.
        /// </summary>
        public void SetCachePassword(string newPassword)
        {
            cachePassword = StringUtils.ToSecureString(newPassword);
        }

        /// <summary>
        /// Runs inside a GoOfflineDisabler scope and sets TestLoginMode before touching the proxy.
        /// LoggedOn decides success. An RDMSLoginException maps to the generic failure message,
        /// while any other exception returns its own message. TestLoginMode is not reset here.
        /// </summary>
        public bool TestConnection(out string message)
        {
            using (new GoOfflineDisabler())
            {
                try
                {
                    TestLoginMode = true;

                    Client.TouchProxy();

                    if (LoggedOn)
                    {
                        message = MsgResources.ConnectionSuccessful;
                        return true;
                    }

                    message = MsgResources.ConnectionFailed;
                    return false;
                }
                catch (RDMSLoginException)
                {
                    message = MsgResources.ConnectionFailed;
                    return false;
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Marks two-factor as checked when it is disabled. Otherwise it returns IsTwoFactorChecked
        /// as it was set elsewhere.
        /// </summary>
        public override bool UnlockTwoFactor(bool ignoreTwoFactorChecked = false)
        {
            if (TwoFactorInfo.IsDisabled())
            {
                IsTwoFactorChecked = true;
            }

            return IsTwoFactorChecked;
        }

        /// <summary>
        /// Converts both secure strings to plain text and compares them with string.Equals, which
        /// is ordinal and case-sensitive.
        /// </summary>
        public bool ValidateOldPassword(SecureString oldPassword)
        {
            return StringUtils.FromSecureString(oldPassword).Equals(StringUtils.FromSecureString(cachePassword));
        }

        public override bool ValidateToken()
        {
            return Client.ValidateToken();
        }

        /// <summary>
        /// Each Create method returns the server-specific implementation of its sub data source,
        /// and the base class uses it in place of its own.
        /// </summary>
        protected override AttachmentSubDataSource CreateAttachmentSubDataSource()
        {
            return new RDMSAttachmentSubDataSource();
        }

        protected override HandbookSubDataSource CreateHandbookSubDataSource()
        {
            return new RDMSHandbookSubDataSource();
        }

        protected override InformationSubDataSource CreateInformationSubDataSource()
        {
            return new RDMSInformationSubDataSource();
        }

        protected override LogSubDataSource CreateLogSubDataSource()
        {
            return new RDMSLogSubDataSource();
        }

        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new RDMSSecuritySubDataSource();
        }
    }
}
