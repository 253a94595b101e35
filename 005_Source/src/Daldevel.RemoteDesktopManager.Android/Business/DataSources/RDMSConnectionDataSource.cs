/*
 * Reports the connection state, capabilities and login behaviour of a data source backed by a
 * remote server web service. Most flags derive from ServerInfo or DataSourceInfo. Each is fetched
 * once through Client, kept in a field and copied into the offline engine, so the same data is
 * served from that engine when offline. Password is kept only in encrypted form in SafePassword
 * and is decrypted on each read. Setting IsLogged also switches the keep-alive timer. The SMS and
 * Yubikey methods prompt through UIService, log in again with the new factor and save it, and log
 * off if saving fails.
 */
using System;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Timers;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business.Options;
using static Daldevel.RemoteDesktopManager.Kernel;
using TwoFactorInfo = Daldevel.RemoteDesktopManager.Business.TwoFactorInfo;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
    {
        #region Runtime

        public static string DefaultServerName => string.Empty;

        public override bool AllowDataSourceSettingsHistory => true;

        /// <summary>
        /// A null ServerInfo is read as no domain authentication, so this never throws before
        /// server information is available.
        /// </summary>
        public override bool AuthenticationWithActiveDirectory
        {
            get
            {
                var si = ServerInfo;

                return si != null && si.AuthenticationWithDomain;
            }
        }

        public override bool AuthenticationWithAzureAD
        {
            get
            {
                var si = ServerInfo;

                return si != null && si.AuthenticationWithAzureAD;
            }
        }

        /// <summary>
        /// Unlike the neighbouring flags, this reads ServerInfo without a null check.
        /// </summary>
        public override bool BackupEnabled => ServerInfo.BackupEnabled;

        /// <summary>
        /// Caching needs both the base setting and the offline manager's approval under the
        /// administrator-request mode; a false base setting skips the manager call entirely.
        /// </summary>
        public override bool CachingEnabled
        {
            get
            {
                if (base.CachingEnabled == true)
                {
                    return OfflineManager.AllowOffline(this, OfflineMode.AdministratorRequest);
                }
                else
                {
                    return false;
                }
            }
        }

        public bool CanShowOffline { get; set; }

        /// <summary>
        /// The server clock is asked for only while online; offline, or a null reply, falls back to
        /// the local UTC clock. Exceptions from GetServerTime are not caught here.
        /// </summary>
        public override DateTime CurrentUtcTime
        {
            get
            {
                if (OfflineManager.IsOffline == false)
                {
                    DateTime? time = this.Client.GetServerTime();
                    if (time != null)
                    {
                        return time.Value;
                    }
                }

                return DateTime.UtcNow;
            }
        }

        public override DataSourceCategory DataSourceCategory => DataSourceCategory.Other;
        public override DataSourceCategoryDetail DataSourceCategoryDetail => DataSourceCategoryDetail.RDMSDataSource;

        /// <summary>
        /// Lazily loaded: once a fetch succeeds, the value is kept in the field and later reads
        /// skip the server.
        /// </summary>
        public DataSourceInfoEntity DataSourceInfo
        {
            get
            {
                if (dataSourceInfo == null)
                {
                    if (OfflineManager.IsOffline == false)
                    {
                        if (this.Client != null)
                        {
                            try
                            {
                                dataSourceInfo = this.Client.GetDataSourceInfo();
                                // The fetched value is also stored on the offline engine of
                                // DataSourceManager.DataSource, which is what the offline branch
                                // below returns.
                                DataSourceManager.DataSource.OfflineEngine.DataSourceInfo = dataSourceInfo;
                            }
                            catch (Exception ex)
                            {
                                // A user cancellation must reach the caller. Any other error is
                                // only logged and leaves the field null, so the next read tries
                                // the server again.
                                if (ErrorManager.IsException<UserCancelConnectionException>(ex))
                                {
                                    throw;
                                }

                                LogManager.LogError(ex);
                            }
                        }
                    }
                    else
                    {
                        // The offline copy is returned without being stored in the field, so going
                        // back online fetches fresh data.
                        return DataSourceManager.DataSource.OfflineEngine.DataSourceInfo;
                    }
                }

                return dataSourceInfo;
            }
        }
        public override DataSourceType DataSourceType => DataSourceType.RDMS;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.Attributable;

        public override string Description
        {
            get
            {
                // Example: with PromptForUserName false, Server "srv" and a saved password, the
                // format receives the base description, "srv" and the password-filled-in text; a
                // null Server becomes an empty string.
                var server = PromptForUserName ? UIResources.lblPromptForUserName : Server ?? string.Empty;
                var database = string.Empty;

                if (PromptForPassword)
                {
                    database = UIResources.lblPromptForPassword;
                }
                else
                {
                    if (!string.IsNullOrEmpty(Password))
                    {
                        database = MsgResources.PasswordFilledIn;
                    }                    
                }

                return string.Format(MsgResources.TeamConnectionDataSourceDescriptionFormat, base.Description, server, database);
            }
        }

        public override bool IsAdvancedDataSource => true;

        /// <summary>
        /// Compares the expiration with local time, not CurrentUtcTime. Missing info or a null
        /// expiration counts as not expired.
        /// </summary>
        public override bool IsExpired
        {
            get
            {
                if (DataSourceInfo == null)
                {
                    return false;
                }

                var now = DateTime.Now;

                if (DataSourceInfo.LicenseExpiration != null
                    && DataSourceInfo.LicenseExpiration.Value < now)
                {
                    return true;
                }

                return false;
            }
        }

        [XmlIgnore]
        public override bool IsLogged
        {
            get => base.IsLogged;
            // The keep-alive timer runs exactly while the source is marked logged, so clearing the
            // flag also stops the keep-alive.
            set
            {
                base.IsLogged = value;
                timerKeepAlive.Enabled = value;
            }
        }

        /// <summary>
        /// Each of these three flags treats missing server information as false.
        /// </summary>
        public bool IsProxyEnabled => ServerInfo?.ProxyEnabled ?? false;

        public override bool IsServerBackupSupported => true;

        public bool IsTwilioConfigured => ServerInfo?.Is2FATwilioActivated ?? false;
        public bool IsTwoFactorServerOptional => ServerInfo?.TwoFactorUsageType == TwoFactorUsageType.Optional;
        public bool IsTwoFactorServerRequired => ServerInfo?.TwoFactorUsageType == TwoFactorUsageType.Required;

        /// <summary>
        /// Does not work in xml context. Use IsLogged
        /// </summary>
        [XmlIgnore]
        public bool LoggedOn => IsLogged;

        [XmlIgnore]
        public string LoggedUserName { get; private set; }
        [XmlIgnore]
        public RDMSLoginInfo LoginInfo { get; set; }

        /// <summary>
        /// Not serialized itself; only SafePassword is persisted. Empty values map to an empty
        /// string on both sides without calling the encryption manager.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get => string.IsNullOrEmpty(SafePassword) ? string.Empty : EncryptionManager.DecryptBasic(SafePassword, GetSecureApiKey());
            set => SafePassword = string.IsNullOrEmpty(value) ? string.Empty : EncryptionManager.EncryptBasic(value, GetSecureApiKey());
        }

        public PopupLicenseExpirationType PopupLicenseExpiration { get; set; }

        /// <summary>
        /// Alias of base.AlwaysAskForPassword, so both names always agree.
        /// </summary>
        public bool PromptForPassword
        {
            get => base.AlwaysAskForPassword;
            set => base.AlwaysAskForPassword = value;
        }

        public bool PromptForUserName { get; set; }
        /// <summary>
        /// These casts throw InvalidCastException if the base sub-data-sources hold a different
        /// type.
        /// </summary>
        public RDMSAttachmentSubDataSource RDMSAttachment => (RDMSAttachmentSubDataSource)base.Attachment;
        public RDMSLogSubDataSource RDMSLog => (RDMSLogSubDataSource)base.Log;
        public RDMSSecuritySubDataSource RDMSSecurity => (RDMSSecuritySubDataSource)base.Security;


        /// <summary>
        /// Encrypted password written by the Password setter with the key from GetSecureApiKey.
        /// Changing that key makes stored values undecryptable through Password.
        /// </summary>
        public string SafePassword { get; set; }

        //Must be public settable for xml serialization
        public string Server { get; set; }

        /// <summary>
        /// Resolution order: cached value, then LoginInfo.ServerInfo (which is cached), then
        /// failedWebServerInfo when Server is empty. Offline or going offline, it uses the offline
        /// engine copy or failedWebServerInfo; otherwise it queries Client.
        /// </summary>
        public WebServerInfo ServerInfo
        {
            get
            {
                if (this.cachedServerInfo == null)
                {
                    RDMSLoginInfo loginfo = this.LoginInfo;

                    if (loginfo != null)
                    {
                        WebServerInfo serverInfoLogin = this.LoginInfo.ServerInfo;

                        if (serverInfoLogin != null)
                        {
                            this.cachedServerInfo = this.LoginInfo.ServerInfo;
                            return this.cachedServerInfo;
                        }
                    }

                    if (string.IsNullOrEmpty(this.Server))
                    {
                        return this.failedWebServerInfo;
                    }

                    if (base.IsOffline || OfflineManager.IsGoingOffline)
                    {
                        var res = base.OfflineEngine.WebServerInfo;
                        if (res == null)
                        {
                            res = this.failedWebServerInfo;
                        }

                        return res;
                    }

                    WebServerInfo serverInfo = null;
                    try
                    {
                        // If this throws and the offline engine has no copy, serverInfo stays null
                        // and the failed placeholder is returned below.
                        serverInfo = Client.GetServerInformation();
                    }
                    catch
                    {
                        if (base.OfflineEngine.WebServerInfo != null)
                        {
                            var res = base.OfflineEngine.WebServerInfo;
                            if (res == null)
                            {
                                res = this.failedWebServerInfo;
                            }

                            return res;
                        }
                    }

                    if (serverInfo != null)
                    {
                        // A result marked Failed is returned but neither cached nor copied to the
                        // offline engine, so the next read queries the server again.
                        if (serverInfo.Failed == false)
                        {
                            this.cachedServerInfo = serverInfo;
                        }
                        else
                        {
                            return serverInfo;
                        }

                        // Only successful results reach this line, keeping the offline engine's
                        // copy usable for later offline reads.
                        base.OfflineEngine.WebServerInfo = serverInfo;
                    }
                    else
                    {
                        return this.failedWebServerInfo;
                    }
                }

                return this.cachedServerInfo;
            }
        }
        public string ServerVersion => LoginInfo?.ServerVersion;

        public override bool SupportDataSourceInfoHtml => true;

        public override bool SupportDynamicRootCreation => false;

        public override bool SupportEntryExpiringNotification => IsSupportedSinceVersion(XmlMethodName.EntryExpiringNotificationMethod, true);

        public override bool SupportHandbookPageSummaries => IsSupportedSinceVersion(XmlMethodName.GetHandbookPageSummaryMethod, true);

        public override bool SupportIntelligentCaching => true;

        public override bool SupportLastUsageLogs => IsSupportedSinceVersion(XmlMethodName.GetLastUsageLogsMethod, true);

        public override bool SupportLogOff => true;

        public override bool SupportMultiVaultSearch => IsSupportedSinceVersion(XmlMethodName.SearchEntriesMethod, true);

        public override bool SupportOfflineMode => true;

        public override bool SupportPAM => IsSupportedSinceVersion(XmlMethodName.GetPMServerMethod, true);

        /// <summary>
        /// The ping capability depends only on PingOnlineMethod being positive.
        /// </summary>
        public override bool SupportPingOnline => PingOnlineMethod > 0;

        [XmlIgnore]
        public override bool SupportRemoteCommandsThroughDataSource => IsProxyEnabled;

        public override bool SupportRoamingSettings => IsSupportedSinceVersion(XmlMethodName.RoamingSettingsMethod, true);

        public override bool SupportsChildGroupRename => ServerInfo != null ? ServerInfo.SupportsChildGroupRename : false;

        public override bool SupportServerCacheReset => true;

        public override bool SupportTimeBasedAccess => IsSupportedSinceVersion(XmlMethodName.RoamingSettingsMethod, true);

        public override bool SupportValidateToken => IsSupportedSinceVersion("ValidateToken", false);

        public override bool SupportVirtualFolders => false;

        public override string SvgName => SvgNames.DPS;

        public bool TestLoginMode { get; set; }

        /// <summary>
        /// Any exception while resolving ServerInfo is treated as two-factor not used, as is a null
        /// ServerInfo.
        /// </summary>
        public TwoFactorUsageType TwoFactorUsageType
        {
            get
            {
                try
                {
                    return ServerInfo?.TwoFactorUsageType ?? TwoFactorUsageType.NotUsed;
                }
                catch
                {
                    return TwoFactorUsageType.NotUsed;
                }
            }
        }

        public override string TypeName => "RDM Server web service";

        public bool UseAzureADAuthentication { get; set; }

        /// <summary>
        /// Cancellation state lives on Client, so this property throws if Client is null.
        /// </summary>
        [XmlIgnore]
        public override bool UserCancelled
        {
            get => this.Client.UserCanceled;
            set => this.Client.UserCanceled = value;
        }

        public string UserName { get; set; }
        public bool UseWindowsAuthentication { get; set; }
        /// <summary>
        /// Multi-thread loading is on unless the global option disables it.
        /// </summary>
        private static bool UseMultiThreadLoading => OptionManager.Options.DisableMultiThreadLoading == false;

        /// <summary>
        /// Configures SMS two-factor using the phone number on the current login's TwoFactorEntity.
        /// A null LoginInfo throws here.
        /// </summary>
        private bool PromptSmsConfiguration()
        {
            var ti = new TwoFactorInfo();
            ti.AccountName = this.LoginInfo.TwoFactorEntity.Phone;
            ti.Key = GoogleAuthenticatorManager.GenerateSecret();
            ti.AuthenticationType = TwoFactorAuthenticationType.Sms;
            // The validation code is computed from the new secret and the interval returned by
            // GetTwoFactorEmailInterval, before the UI is shown.
            ti.ValidationCode = GoogleAuthenticatorManager.GetPassword(ti.Key, this.Client.GetTwoFactorEmailInterval());

            // The descriptor's static TwoFactorUserinfo is set before the dialog opens.
            SmsTwoFactorDescriptor.TwoFactorUserinfo = ti;
           

            // A cancelled dialog is recorded on Client as a user cancellation and nothing is
            // saved.
            if (UIService.ConfigureSmsPreconfigured(ti, this.ServerInfo.Is2FATwilioActivated) == false)
            {
                this.Client.UserCanceled = true;
                return false;
            }            

            ti.IsConfigured = true;

            // Only after the server accepts the factor does a new login run with it; its result
            // replaces LoginInfo and the source is marked logged.
            if (this.Client.SaveTwoFactorInfo(ti).Result == SaveResult.Success)
            {
                //Must login in RDM Core in memory
                LoginInfo = Login(LoggedUserName, GetPassword(), "", ti);

                IsLogged = true;
                return true;
            }

            UIService.ShowMessage(MsgResources.UnableToSaveTwoFactor);

            // A failed save ends the session after the message is shown.
            Logoff(true);

            return false;
        }

        /// <summary>
        /// Configures Yubikey two-factor for the data source account. Unlike the SMS path, the
        /// factor is marked configured before the dialog opens.
        /// </summary>
        private bool PromptYubikeyConfiguration()
        {
            var ti = new TwoFactorInfo();
            ti.AccountName = GetDataSourceAccountName();
            ti.IsConfigured = true;
            ti.AuthenticationType = TwoFactorAuthenticationType.Yubikey;

            // Cancelling here also flags Client as user-cancelled and returns without logging in.
            if (UIService.ConfigureYubikeyPreconfigured(ti) == false)
            {
                this.Client.UserCanceled = true;
                return false;
            }

            //Must login in RDM Core in memory
            Login(LoggedUserName, GetPassword(), "", ti);

            IsLogged = true;
            // Here login and IsLogged come before the save, and the login result is not assigned
            // to LoginInfo; a failed save then logs off.
            if (this.Client.SaveTwoFactorInfo(ti).Result == SaveResult.Success)
            {
                UIService.ShowMessage(MsgResources.TwoFactorConfigurationSuccessed);
                return true;
            }

            UIService.ShowMessage(MsgResources.UnableToSaveTwoFactor);

            Logoff(true);

            return false;
        }

        #endregion



    }


}
