/*
 * Logs this data source into its remote server by picking one mode in a fixed order (a stored
 * credential for this data source, Windows authentication, Azure AD authentication, a direct
 * user/password login, then the offline path) and reporting the outcome through InitLogin. Each
 * server attempt goes through LoginRdms, which shows a wait indicator and turns exceptions into a
 * failed login result. The result is stored in the shared LoginInfo, and the caller's userName may
 * be replaced through its ref parameter. The other helpers handle login errors, two-factor failure
 * messages, the cached password and a license-expiration reminder that remembers when it was
 * dismissed.
 */
using System;
using System.Net;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
    {
        #region IDataSource Members

        /// <summary>
        /// Exceptions from Client.Login are caught and returned as a failed RDMSLoginInfo. The
        /// Windows-authentication check runs before the try block, so a TryGoOfflineException it
        /// throws still reaches the caller.
        /// </summary>
        private RDMSLoginInfo LoginRdms(string username, LoginParameters parameters)
        {
            WebException webEx = null;

            // The server is never contacted here: the user is told Windows authentication is
            // disabled, the attempt is flagged as cancelled, and Failed is returned.
            if (!IsWindowsAuthenticationEnabled())
            {
                UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.WindowsAuthenticationIsDisabled, false);
                this.UserCancelled = true;

                return new RDMSLoginInfo { Result = ServerLoginResult.Failed };
            }

            // The indicator is shown before the try block, so the finally block hides it whether
            // Login succeeds or throws.
            WaitProgressManager.ShowWaitProgress(Daldevel.RemoteDesktopManager.Properties.MsgResources.AuthenticationInProgress, false);
            RDMSLoginInfo result;
            try
            {
                result = this.Client.Login(username, parameters);
            }
            catch (Exception ex)
            {
                // Any exception counts as a credential mismatch by default, keeping the exception
                // text as the error message.
                result = new RDMSLoginInfo();
                result.Result = ServerLoginResult.UserPasswordMismatch;
                result.ErrorMessage = ex.Message;
                webEx = ex as WebException;

                if (webEx != null)
                {
                    HttpWebResponse httpResponse = webEx.Response as HttpWebResponse;
                    // Only an HTTP 404 response becomes NotFound. Other status codes, and
                    // exceptions that are not WebException, stay UserPasswordMismatch.
                    if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.NotFound)
                    {
                        result.Result = ServerLoginResult.NotFound;
                    }
                }
            }
            finally
            {
                WaitProgressManager.HideWaitProgress();
            }

            return result;
        }

        /// <summary>
        /// The first branch that applies does the login and returns, so branch order sets the
        /// priority. The ref userName is only replaced by a server-reported name in the Windows,
        /// Azure AD and password branches.
        /// </summary>
        private void ConnectRdmsServer(bool prompt, ref string userName, ref string password, bool showError = true, bool promptForDataSource = false)
        {
            // The public IP is looked up only when the security setting forces IP validation;
            // otherwise an empty string is sent in every login request.
            bool ipVerificationRequired = Security.ForcePublicIPValidation();
            string publicIP;

            publicIP = ipVerificationRequired ? NetworkUtils.GetPublicIPAddress() : string.Empty;

            // Stored credentials are looked up by this data source's ID. When found, they take
            // priority over every other mode, including offline.
            var repositories = Managers.DataSourceManager.FindPowerShellCredentials(this.ID.ToString());

            if (repositories != null)
            {
                var credential = repositories;
                var loginParameters = new LoginParameters {
                    Version = Managers.ApplicationManager.Version,
                    Platform = Managers.ApplicationManager.Descriptor.ClientPlatform.ToString(),
                    PublicIPAddress = publicIP,
                    Client = Managers.ApplicationManager.Descriptor.ClientApplication.ToString(),
                    RepositoryID = this.RepositoryID, 
                    Password = StringUtils.FromSecureString(credential.Password)
                };

                LoginInfo = LoginRdms(credential.UserName, loginParameters);

                // An empty SessionKey means no session was opened. The fourth InitLogin argument
                // reports that, here as false.
                if (String.IsNullOrEmpty(LoginInfo.SessionKey))
                {
                    // The stored credential's name and password are passed on, so the caller's ref
                    // userName and password are left unchanged.
                    this.InitLogin(credential.UserName, StringUtils.FromSecureString(credential.Password), true, false);
                    return;
                }

                this.InitLogin(credential.UserName, StringUtils.FromSecureString(credential.Password), true, true);
                return;
            }

            if (GetWindowsAuthentication())
            {
                // The using block disposes the wait handler on every return inside it.
                using (var waitProgress = new WaitProgressHandler(Daldevel.RemoteDesktopManager.Properties.MsgResources.ConnectingToRemoteDesktopManagerServer, false))
                {
                    // When offline, the offline engine's user name is used without a password. On
                    // success, the caller's prompt flag is passed on instead of true.
                    if (OfflineManager.IsOffline)
                    {
                        LoginInfo = LoginOfflineUser(this.OfflineEngine.OfflineUserName, null, promptForDataSource);

                        if (String.IsNullOrEmpty(LoginInfo.SessionKey))
                        {
                            this.InitLogin(userName, null, true, false);
                            return;
                        }

                        this.InitLogin(userName, null, prompt, true);
                        return;
                    }

                    var loginParameters = new LoginParameters {
                        Version = Managers.ApplicationManager.Version,
                        Platform = Managers.ApplicationManager.Descriptor.ClientPlatform.ToString(),
                        PublicIPAddress = publicIP,
                        UseAzureADAuthentication = this.GetAzureADAuthentication(),
                        UseWindowsAuthentication = this.GetWindowsAuthentication(),
                        Client = Managers.ApplicationManager.Descriptor.ClientApplication.ToString(),
                        RepositoryID = this.RepositoryID
                    };

                    LoginInfo = LoginRdms(userName, loginParameters);

                    // Prefer the account name the server reports. If a two-factor step is pending
                    // and server info exists, take the two-factor user name instead. Otherwise
                    // keep the caller's name.
                    if (LoginInfo.User != null && LoginInfo.User.UserSecurity != null)
                    {
                        userName = LoginInfo.User.UserSecurity.Name;
                    }
                    else if (LoginInfo.TwoFactorEntity != null && this.ServerInfo != null)
                    {
                        userName = LoginInfo.TwoFactorEntity.UserName;
                    }

                    if (String.IsNullOrEmpty(LoginInfo.SessionKey))
                    {
                        this.InitLogin(userName, null, true, false);
                        return;
                    }

                    this.InitLogin(userName, null, true, true);
                }

                return;
            }

            // Same request as the Windows branch, but with no wait handler and no offline check.
            if (GetAzureADAuthentication())
            {
                var loginParameters = new LoginParameters {
                    Version = Managers.ApplicationManager.Version,
                    Platform = Managers.ApplicationManager.Descriptor.ClientPlatform.ToString(),
                    PublicIPAddress = publicIP,
                    UseAzureADAuthentication = this.GetAzureADAuthentication(),
                    UseWindowsAuthentication = this.GetWindowsAuthentication(),
                    Client = Managers.ApplicationManager.Descriptor.ClientApplication.ToString(),
                    RepositoryID = this.RepositoryID
                };

                LoginInfo = LoginRdms(userName, loginParameters);

                if (LoginInfo.User != null && LoginInfo.User.UserSecurity != null)
                {
                    userName = LoginInfo.User.UserSecurity.Name;
                }
                else if (LoginInfo.TwoFactorEntity != null && this.ServerInfo != null)
                {
                    userName = LoginInfo.TwoFactorEntity.UserName;
                }

                if (String.IsNullOrEmpty(LoginInfo.SessionKey))
                {
                    this.InitLogin(userName, null, true, false);
                    return;
                }

                this.InitLogin(userName, null, true, true);
                return;
            }

            // Direct login needs prompt set and a non-empty name and password. It also needs
            // either overridePromptFor, or neither PromptForUserName nor AlwaysAskForPassword. For
            // example, AlwaysAskForPassword true with overridePromptFor false skips to
            // LoginOffline.
            if (prompt && !String.IsNullOrEmpty(userName) && !String.IsNullOrEmpty(password) && (overridePromptFor || !PromptForUserName && !base.AlwaysAskForPassword))
            {
                var loginParameters = new LoginParameters {
                    Version = Managers.ApplicationManager.Version,
                    Platform = Managers.ApplicationManager.Descriptor.ClientPlatform.ToString(),
                    PublicIPAddress = publicIP,
                    Password = password,
                    Client = Managers.ApplicationManager.Descriptor.ClientApplication.ToString(),
                    RepositoryID = this.RepositoryID
                };

                LoginInfo = LoginRdms(userName, loginParameters);

                if (LoginInfo.User != null && LoginInfo.User.UserSecurity != null)
                {
                    userName = LoginInfo.User.UserSecurity.Name;
                }
                else if (LoginInfo.TwoFactorEntity != null && this.ServerInfo != null && !string.IsNullOrWhiteSpace(LoginInfo.TwoFactorEntity.UserName))
                {
                    userName = LoginInfo.TwoFactorEntity.UserName;
                }

                if (String.IsNullOrEmpty(LoginInfo.SessionKey))
                {
                    this.InitLogin(userName, password, true, false);
                    return;
                }

                this.InitLogin(userName, password, true, true);
                return;
            }

            // Every case not handled above goes to LoginOffline, with the error, prompt and
            // offline-display options plus the public IP.
            this.LoginOffline(ref userName, ref password, showError, prompt, publicIP, this.CanShowOffline, promptForDataSource);
        }
        #endregion

        /// <summary>
        /// Marks the source as logged out and clears cached credentials before showing the
        /// exception message.
        /// </summary>
        private void ErrorHandler(Exception ex)
        {
            this.IsLogged = false;
            this.ResetCredentialCache();

            UIService.ShowErrorMessage(ex.Message, false);
        }

        /// <summary>
        /// Shows the message that matches the two-factor method in TwoFactorInfo. Any other method
        /// type shows nothing.
        /// </summary>
        private void WarnLoginFailure()
        {
            TwoFactorAuthenticationType authType = this.TwoFactorInfo.AuthenticationType;

            switch (authType)
            {
                case TwoFactorAuthenticationType.GoogleAuthenticator:
                    UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToValidateYourGoogleAuthenticator, false);
                    break; 
                case TwoFactorAuthenticationType.Yubikey:
                    UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToValidateYourYubikey, false);
                    break; 
                case TwoFactorAuthenticationType.Email:
                    UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToValidateYourEmailCode, false);
                    break;
                case TwoFactorAuthenticationType.Sms:
                    UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToValidateYourSmsCode, false);
                    break;
                case TwoFactorAuthenticationType.SafeNet:
                    UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToValidateYourSafeNetCode, false);
                    break;
                case TwoFactorAuthenticationType.AuthAnvil:
                    UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToValidateYourAuthAnvilCode, false);
                    break;
                case TwoFactorAuthenticationType.Radius:
                    UIService.ShowErrorMessage(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToValidateYourRadiusPassCode, false);
                    break; 
            }
        }

        /// <summary>
        /// The configured Password wins. The cached secure string is used only when Password is
        /// null or empty.
        /// </summary>
        private string GetCachePassword()
        {
            if (String.IsNullOrEmpty(this.Password))
            {
                return Daldevel.Utils.StringUtils.FromSecureString(cachePassword);
            }
            
            return this.Password;
        }

        /// <summary>
        /// The checks run in order: popups disabled, admin-only while the user is not an
        /// administrator, no expiration date, then more than 30 days left. Any of them returns
        /// early without prompting.
        /// </summary>
        private void NotifyCountdown(DateTime? expiration, string licenseKey)
        {
            if (PopupLicenseExpiration == PopupLicenseExpirationType.Never)
            {
                return;
            }

            if ((PopupLicenseExpiration == PopupLicenseExpirationType.AdministratorsOnly) && (SecurityManager.IsAdministrator == false))
            {
                return;
            }

            if (expiration.HasValue == false)
            {
                return;
            }

            // Only calendar dates are compared, so the time of day is ignored. For example,
            // expiring 10 days from today gives Days = 10 and continues. An expiration already
            // past gives a negative value and also continues.
            TimeSpan timeDiff = expiration.Value.Date - DateTime.Now.Date;

            if (timeDiff.Days > 30)
            {
                return;
            }

            IgnoredSystemMessageInfo item = this.IgnoredSystemMessage(licenseKey, expiration.Value, true);
            // The dismissal record holds a SHA hash of the license key plus the expiration date as
            // yyyy-MM-dd. A renewed license with a new date produces a different hash, so the
            // prompt returns.
            string hash = Daldevel.Utils.EncryptionUtils.CreateSHAHash(licenseKey + expiration.Value.ToString("yyyy-MM-dd"));

            if ((item != null) && (item.Message == hash))
            {
                return;
            }

            // The hash is saved only when PromptLicenseExpiration returns true. Otherwise the
            // reminder shows again on the next check.
            if (!this.PromptLicenseExpiration(timeDiff))
            {
                return;
            }

            // A second lookup, this time with false as its last argument, gives the record that
            // receives the hash.
            item = this.IgnoredSystemMessage(licenseKey, expiration.Value, false);
            item.Message = hash;
        }

        /// <summary>
        /// Returns true when this data source does not use Windows authentication, so LoginRdms
        /// stops only when it does and the server reports the feature disabled.
        /// </summary>
        private bool IsWindowsAuthenticationEnabled()
        {
            if (!UseWindowsAuthentication)
            {
                return true;
            }

            WebServerInfo serverInfo = ServerInfo;

            if (serverInfo.Failed)
            {
                // A failed server-info query is rethrown as TryGoOfflineException, wrapping the
                // stored exception.
                throw new TryGoOfflineException(serverInfo.Exception.Message, serverInfo.Exception);
            }

            return serverInfo.WindowsAuthenticationEnabled;
        }
    }
}
