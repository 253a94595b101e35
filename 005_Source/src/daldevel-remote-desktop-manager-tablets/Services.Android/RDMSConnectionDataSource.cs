/*
 * Connects the app to a server-backed data source through a web API client, which the constructor
 * gives a back-reference to this instance. Besides supplying dashboard and list images, it lets
 * the user pick a repository after a connection test. That list can be narrowed to what the
 * signed-in user or their roles may see. Azure AD sign-in applies only when both the server info
 * and this data source's setting allow it. Private dialog helpers drive two-factor setup (Azure
 * MFA, Duo push, email codes) and password changes, and a failed two-factor save shows a message
 * and logs off.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable()]
    [XmlType("RDMSConnectionDataSource")]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
    {
        private readonly System.Timers.Timer timerKeepAlive;
        const string POPUP_LICENSE_EXPIRATION = "PopupLicenseExpiration";

        /// <summary>
        /// Created once and exposed through the Client property as IRDMSClient; its DataSource is
        /// set back to this instance in the constructor.
        /// </summary>
        private readonly RDMSWebApiClient clientWebApi;
        /// <summary>
        /// Preset server info flagged Failed, built once in the constructor.
        /// </summary>
        private readonly WebServerInfo failedWebServerInfo;

        WebServerInfo cachedServerInfo;
        /// <summary>
        /// Kept as a SecureString; ValidateLastTwoFactorQREmail turns it into a plain string only
        /// to fetch the current user again.
        /// </summary>
        private System.Security.SecureString cachePassword;

        private ConnectionInfoEntity[] connectionDataCache;
        private DataSourceInfoEntity dataSourceInfo;
        private ConnectionInfoEntity[] dataSourceSettingsConnectionData;
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        private byte[] lastCurrentMaxVersion = new byte[0];
        private string lastServerVersion;
        private bool overridePromptFor;

        /// <summary>
        /// Builds the timer, client and failed-server marker, wires the client back to this
        /// instance, and sets CanShowOffline to true.
        /// </summary>
        public RDMSConnectionDataSource()
        {
            timerKeepAlive = new System.Timers.Timer();
            clientWebApi = new RDMSWebApiClient();
            failedWebServerInfo = new WebServerInfo() { Failed = true };

            clientWebApi.DataSource = this;
            CanShowOffline = true;
        }

        public IRDMSClient Client
        {
            get
            {
                return this.clientWebApi;
            }
        }

        public override Core.Graphics.IImage DashboardImageLarge
        {
            get
            {
                return ImageResources.DashboardDPSLarge;
            }
        }
        public override Core.Graphics.IImage ImageLarge
        {
            get
            {
                return ImageResources.DataSourceDPSLarge;
            }
        }
        public override Core.Graphics.IImage ImageSmall
        {
            get
            {
                return ImageResources.DataSourceDPSSmall;
            }
        }

        /// <summary>
        /// Azure AD applies only when the server supports it and UseAzureADAuthentication is set;
        /// then the server's AuthenticationWithAzureAD flag decides. Every other combination yields
        /// false.
        /// </summary>
        public bool GetAzureADAuthentication()
        {
            if (ServerInfo.SupportsAzureADAuthentication)
            {
                if (UseAzureADAuthentication)
                    return ServerInfo.AuthenticationWithAzureAD;
            }

            return false;
        }

        /// <summary>
        /// The repository count is reported only when the ShareUsageData option is on; otherwise 0
        /// is sent.
        /// </summary>
        public override Daldevel.Analytics.EventInfos.DataSource.DataSourceEventInfo GetEventInfo(int numberOfConnections)
        {
            return new Daldevel.Analytics.EventInfos.DataSource.DataSourceEventInfo(
                this.DataSourceType.ToString()
                , numberOfConnections
                , new Daldevel.Analytics.EventInfos.DataSource.DPSEventInfo(this.UseAzureADAuthentication
                    , OptionManager.Options.ShareUsageData ? RepositoryManager.Repositories.Length : 0
                ));
        }

        /// <summary>
        /// Returns null when the connection test fails or the dialog is canceled; otherwise returns
        /// the repository the user picks.
        /// </summary>
        public RepositoryEntity SelectRepository(bool onlyCurrentUser = false)
        {
            if (TestConnection(out var message) == false)
            {
                // A failed test with an empty message returns null without showing anything.
                if (string.IsNullOrEmpty(message) == false)
                {
                    Kernel.UIService.ShowValidationMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToConnectToTheDatabaseCrLfCrLf + message);
                }

                return null;
            }

            var repos = base.Security.GetRepositories(true);

            // A null or empty result becomes an empty array, so the dialog still opens, just with
            // no entries.
            if (ArrayUtils.IsNullOrEmpty(repos))
            {
                repos = new RepositoryEntity[0];
            }
            else
            {
                // Favorites come first because true sorts ahead under descending order, then names
                // sort alphabetically; e.g. favorite "B" precedes non-favorite "A".
                repos = repos.OrderByDescending(x => x.Favorite).ThenBy(x => x.Name).ToArray();
            }

            List<RepositoryEntity> repositories = new List<RepositoryEntity>();

            if (onlyCurrentUser)
            {
                UserEntity userBackEnd = base.Security.GetUser();
                // Missing roles count as none, so only direct repository grants can match.
                var roles = base.Security.GetRoles() ?? new RoleEntity[0];
                List<Guid> rolesId = new List<Guid>();
                roles.ToList().ForEach(x => rolesId.Add(x.ID));

                // If the user or their repository list is null, the list stays empty and the
                // dialog shows nothing.
                if (userBackEnd != null)
                {
                    var userRepositories = userBackEnd.UserSecurity.GetRepositories();

                    if (userRepositories != null)
                    {
                        for (int i = 0; i < repos.Length; i++)
                        {
                            RepositoryEntity repo = repos[i];

                            // Administrators get every repository. Other users get only
                            // repositories granted to them by ID, or those whose SecurityGroup
                            // text equals one of their role IDs.
                            if (userBackEnd.UserSecurity.IsAdministrator == false)
                            {
                                // All(...) == false means at least one entry matches; role IDs are
                                // compared in their Guid string form against SecurityGroup.
                                if (userRepositories.All(e => e.ID != repo.ID) == false
                                    || rolesId.All(e => e.ToString() != repo.SecurityGroup) == false)
                                {
                                    repositories.Add(repo);
                                }
                            }
                            else
                            {
                                repositories.Add(repo);
                            }
                        }
                    }
                }
            }
            else
            {
                repositories.AddRange(repos);
            }

            var dialog = Kernel.UIService.ShowSelectRepository(repositories);

            if (dialog.Canceled == false)
                return dialog.Repository;
            else
                return null;
        }

        /// <summary>
        /// Returns an empty string when Azure AD sign-in does not apply. Otherwise it initializes
        /// the Azure auth manager and returns the client's LoginAzure result. The manager's third
        /// argument is true when the user is not yet logged in or force is set.
        /// </summary>
        public string ValidateUseOffice365Authentication(string username, bool force = false)
        {
            if (this.GetAzureADAuthentication())
            {
                AzureAuthManager.Initialize(ServerInfo, FileManager.LocalApplicationDirectory, !IsLogged || force);
                return this.clientWebApi.LoginAzure(username);
            }
            return string.Empty;
        }

        /// <summary>
        /// Only runs after a successful login. It refreshes LoginInfo.User from the server using
        /// the cached password; any exception is logged silently and ends the session through
        /// Logoff(false).
        /// </summary>
        internal void ValidateLastTwoFactorQREmail()
        {
            try
            {
                if (LoginInfo == null || this.LoginInfo.Result != ServerLoginResult.Success)
                {
                    return;
                }

                string password = StringUtils.SecureStringToString(cachePassword);
                var user = this.Client.GetCurrentUser(password);
                LoginInfo.User = user;
            }
            catch (Exception ex)
            {
                Kernel.LogService.LogSilentError(ex);
                Logoff(false);
            }
        }

        private bool ValidateUserName()
        {
            return false;
        }

        /// <summary>
        /// A canceled dialog sets Client.UserCanceled and returns false. A successful save logs in
        /// again with the current user name, password and the new two-factor info, then sets
        /// IsLogged from that result.
        /// </summary>
        private bool AskConfigureTwoFactorApp()
        {
            var twoFactorInfo = new TwoFactorInfo();

            twoFactorInfo.AccountName = GetUserType();
            twoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.AzureMFA;
            twoFactorInfo.IsConfigured = true;

            if (Kernel.UIService.ConfigureAzureMFAPreconfigured(twoFactorInfo) == false)
            {
                this.Client.UserCanceled = true;
                return false;
            }

            var result2 = this.Client.SaveTwoFactorInfo(twoFactorInfo);
            if (result2.Result == SaveResult.Success)
            {
                this.LoginInfo = LogUser(this.LoggedUserName, GetPassword(), "", twoFactorInfo);
                this.IsLogged = (this.LoginInfo.Result == ServerLoginResult.Success);
                return true;
            }

            Kernel.UIService.ShowMessage(Properties.MsgResources.UnableToSaveTwoFactor);
            Logoff(true);
            return false;
        }

        /// <summary>
        /// The admin flag passed to the dialog is true only when LoginInfo.User exists and its
        /// server user type is Administrator.
        /// </summary>
        private bool AskChangePassword()
        {
            return Kernel.UIService.ShowChangePassword(this.Security
                    , this.LoginInfo.User
                    , this.LoginInfo.User != null && this.LoginInfo.User.UserSecurity.ServerUserType == ServerUserType.Administrator
                    , false);
        }

        /// <summary>
        /// Targets the password identified by NeedToChangePasswordID and passes the client's custom
        /// password policy along with the same admin check.
        /// </summary>
        private bool AskChangePassword2()
        {
                return Kernel.UIService.ShowRDMSChangePassword(this.LoginInfo.NeedToChangePasswordID
                    , this.Security, this.LoginInfo.User != null && this.LoginInfo.User.UserSecurity.ServerUserType == ServerUserType.Administrator, this.Client.GetCustomUserPasswordPolicy());
        }

        /// <summary>
        /// Shows the message that two-factor must be configured first, then returns false in every
        /// case.
        /// </summary>
        private bool AskGuide()
        {
            Kernel.UIService.ShowErrorMessage(Properties.MsgResources.YouMustConfigureTwoFactorAuthenticationAccountBeforeYouCanAccessItFromThisApp, true);
            return false;
        }

        /// <summary>
        /// Duo push setup in QR-code mode. Unlike the Azure MFA path, a successful save only shows
        /// a confirmation and does not log in again.
        /// </summary>
        private bool ConfigureDuoMobilePush()
        {
            var twoFactorInfo = new TwoFactorInfo();

            twoFactorInfo.AccountName = GetUserType();
            twoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.DuoMobilePush;
            twoFactorInfo.IsConfigured = true;

            // A false result is treated as the user canceling.
            bool hasW32Service = Kernel.UIService.ConfigureDuoPreconfigured(twoFactorInfo, this, TwoFactorUsageMode.QRCode, SecurityManager.DefaultManager);

            if (hasW32Service == false)
            {
                this.Client.UserCanceled = true;
                return false;
            }

            var result2 = this.Client.SaveTwoFactorInfo(twoFactorInfo);

            if (result2.Result == SaveResult.Success)
            {
                Kernel.UIService.ShowMessage(Properties.MsgResources.TwoFactorConfigurationSuccessed);
                return true;
            }
            else
            {
                Kernel.UIService.ShowMessage(Properties.MsgResources.UnableToSaveTwoFactor);
            }

            Logoff(true);
            return false;
        }

        /// <summary>
        /// Generates a fresh secret and derives ValidationCode from it using the server's email
        /// interval. The client is then asked to send a validation email for that secret before the
        /// dialog opens.
        /// </summary>
        private bool AskValidateCodeEmail()
        {
            TwoFactorInfo twoFactorInfo = new TwoFactorInfo();

            twoFactorInfo.AccountName = LoginInfo.TwoFactorEntity.Email;
            twoFactorInfo.Key = GoogleAuthenticatorManager.GenerateSecret();
            twoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.Email;
            twoFactorInfo.ValidationCode = GoogleAuthenticatorManager.GetPassword(twoFactorInfo.Key, this.Client.GetTwoFactorEmailInterval());

            this.Client.SendValidationCodeEmail(string.Empty, twoFactorInfo.Key);

            bool hasW32Service = Kernel.UIService.ConfigureEmailAuthenticatorPreconfigured(twoFactorInfo, LoginInfo.TwoFactorEntity.Email, SecurityManager.DefaultManager, Guid.Empty);

            if (hasW32Service == false)
            {
                this.Client.UserCanceled = true;
                return false;
            }

            var result2 = this.Client.SaveTwoFactorInfo(twoFactorInfo);

            if (result2.Result == SaveResult.Success)
            {
                // The generated ValidationCode is supplied as the two-factor code for the new
                // login, and no TwoFactorInfo is passed this time.
                this.LoginInfo = LogUser(this.LoggedUserName, GetPassword(), twoFactorInfo.ValidationCode, null);
                this.IsLogged = (this.LoginInfo.Result == ServerLoginResult.Success);
                return true;
            }
            else
            {
                Kernel.UIService.ShowMessage(Properties.MsgResources.UnableToSaveTwoFactor);
            }

            Logoff(true);
            return true;
        }

        private bool IsOfflinePossible(out string message)
        {
            message = null;
            return false;
        }
    }
}
