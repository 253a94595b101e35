/*
 * Part of a server-backed connection data source: it reports server version details, finds the
 * user's two-factor settings, checks cached security and session data against the server, passes
 * privileged-credential (PAM) calls to a web API client and runs the login sequence. Login goes
 * through LoginInternal, then Login2FARequirementsStep, then Login2FAStep, records offline
 * credentials and finishes with ConnectToServer. The two-factor steps coordinate through
 * Client.UserCanceled and LoginInfo.Result. HasSecurityChanged saves the server's version in
 * lastCurrentMaxVersion, and the next HasSessionChanged uses it once instead of asking the server
 * again.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Server.ApiWrapper;
using Daldevel.Server.ApiWrapper.Models.Pam.Dto;
using Daldevel.Server.EntryNextAction;
using Daldevel.Server.Models;
using Daldevel.Server.Pam.Dto;
using Daldevel.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SecurityManager = Daldevel.RemoteDesktopManager.Managers.SecurityManager;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
    {
        /// <summary>
        /// The text that goes with error messages carries only the server version, formatted as
        /// "Application Version: " followed by ServerVersion.
        /// </summary>
        public override string GetErrorMessageInformation()
        {
            return $"Application Version: {ServerVersion}";
        }

        /// <summary>
        /// The user is read from one of three places. When not logged on, security is first loaded
        /// from the offline store and the offline engine's user is used. When logged on but
        /// offline, the offline engine's user is used. Otherwise the live session user is used. A
        /// null at any link in the chain returns null.
        /// </summary>
        public override TwoFactorInfo GetResolvedTwoFactorInfo()
        {
            UserEntity user = null;
            if (!LoggedOn)
            {
                OfflineManager.LoadSecurity(this);
                user = DataSourceManager.DataSource.OfflineEngine?.User;
            }
            else if (OfflineManager.IsOffline)
            {
                user = DataSourceManager.DataSource.OfflineEngine?.User;
            }
            else
            {
                user = SecurityManager.GetCurrentLoggedInUser();
            }

            return user?.UserAccount?.TwoFactorInfo;
        }

        public override Connection[] GetSecureConnectionGroups()
        {
            // Keeps only connections of type Group whose ConnectionGroup has SecureGroup set.
            return ConnectionManager.Connections.Where(x => x.ConnectionType == ConnectionType.Group && (x as ConnectionGroup).SecureGroup).ToArray();
        }

        public override byte[][] GetServerVersions()
        {
            return Client.GetServerVersions();
        }

        /// <summary>
        /// Returns null while offline without calling the server, and also returns null when the
        /// server gives no result.
        /// </summary>
        public override string GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
        {
            if (OfflineManager.IsOffline)
            {
                return null;
            }

            var result = Client.GetUserRoamingSettings(settingType, cacheId);
            if (result != null)
            {
                return result.Setting;
            }

            return null;
        }

        public bool GetWindowsAuthentication()
        {
            return UseWindowsAuthentication;
        }

        /// <summary>
        /// Returns true when the local cache ID no longer matches the server's. A missing
        /// ConnectionCacheID is first filled from the offline engine. A null engine, an empty
        /// CacheID or an expired engine counts as changed. A null reply from the server also counts
        /// as changed. The comparison ignores case, so a local "ABC" and a server "abc" count as
        /// unchanged.
        /// </summary>
        public override bool HasSecurityChanged()
        {
            if (string.IsNullOrEmpty(ConnectionCacheID))
            {
                if (OfflineEngine == null) return true;
                if (OfflineEngine.CacheID == Guid.Empty) return true;
                if (OfflineEngine.IsExpired) return true;

                ConnectionCacheID = OfflineEngine.CacheID.ToString();
                ConnectionCacheVersion = OfflineEngine.Version;
            }

            var returnedCacheValues = Client.GetConnectionCacheIDAndVersion(Guid.Empty);
            if (returnedCacheValues == null) return true;
            // Saved so the next HasSessionChanged call can skip its own server request.
            lastCurrentMaxVersion = returnedCacheValues.Version;
            // Intelligent caching compares against IntelligentCacheID. Every other caching type
            // compares against ConnectionCacheID.
            return SessionCachingType == SessionCachingType.Intelligent ?
                !StringUtils.AreCaseInsensitiveEquals(ConnectionCacheID, returnedCacheValues.IntelligentCacheID) :
                !StringUtils.AreCaseInsensitiveEquals(ConnectionCacheID, returnedCacheValues.ConnectionCacheID);
        }

        /// <summary>
        /// Uses the version saved by HasSecurityChanged and clears it, so a saved value is used
        /// only once. If nothing was saved, the server is asked for its maximum session version.
        /// The result is then checked through VersionEqual. When caching is off, the base class
        /// decides.
        /// </summary>
        public override bool HasSessionChanged()
        {
            if (CachingEnabled)
            {
                var currentMaxVersion = lastCurrentMaxVersion;
                lastCurrentMaxVersion = null;
                if ((currentMaxVersion == null))
                {
                    currentMaxVersion = Client.GetMaxSessionVersion(Guid.Empty);
                }

                return !VersionEqual(currentMaxVersion);
            }
            return base.HasSessionChanged();
        }

        /// <summary>
        /// The check compares System.Version objects, so parts are compared as numbers: a server
        /// "5.10" counts as at least "5.2", while a plain string comparison would say otherwise. An
        /// unknown (empty) server version returns defaultValue.
        /// </summary>
        public bool IsSupportedSinceVersion(string version, bool defaultValue = true)
        {
            return string.IsNullOrEmpty(ServerVersion)
                ? defaultValue
                : new Version(ServerVersion) >= new Version(version);
        }

        /// <summary>
        /// This method and the PAM methods below it forward directly to clientWebApi and add no
        /// logic of their own.
        /// </summary>
        public BrokeringTreeItem GetPamBrokeringTree()
        {
            return clientWebApi.GetPamBrokeringTree();
        }

        public PamCredentialForBrokering GetPamCredentialsForBrokeringById(string pamCredentialID)
        {
            return clientWebApi.GetPamCredentialsForBrokeringById(pamCredentialID);
        }

        public EntryNextAction GetPamNextAction(Guid connectionID)
        {
            return clientWebApi.GetPamNextAction(connectionID);
        }

        public bool CheckInPamCredential(Guid pamCredentialID)
        {
            return clientWebApi.CheckInPamCredential(pamCredentialID);
        }

        public PamCheckout CheckoutPamCredential(PamCheckout checkout)
        {
            return clientWebApi.CheckoutPamCredential(checkout);
        }

        public SecureString GetPamPassword(string pamCredentialID)
        {
            return clientWebApi.GetPamPassword(pamCredentialID);
        }

        public override void Login()
        {
            Login(true);
        }

        /// <summary>
        /// Early exits: if Windows authentication is disabled, an error is shown and the call fails
        /// as a user cancel. An existing session returns success without prompting. A thread that
        /// cannot show prompts throws. A null username from the Office 365 check also counts as a
        /// cancel.
        /// </summary>
        public ServerLoginResult Login(bool useCredentials)
        {
            if (IsWindowsAuthenticationDisabled())
            {
                UIService.ShowErrorMessage(MsgResources.WindowsAuthenticationIsDisabled, false);
                UserCancelled = true;
                return ServerLoginResult.LoginFailed;
            }

            if (IsLogged)
            {
                return ServerLoginResult.LoginSucces;
            }

            if (ThreadManager.CanPromptFromCurrentThread == false) throw new UserCancelConnectionException(Business.Resources.UserCancelConnectionException_CanPromptFromCurrentThread);

            Client.PrepareLogin();
            var username = ValidateUseOffice365Authentication(UserName, false);
            if (username == null)
            {
                UserCancelled = true;
                return ServerLoginResult.LoginFailed;
            }

            // If the username is empty check if the login info is cached
            var password = string.Empty;
            if (string.IsNullOrEmpty(username))
            {
                username = this.GetLogonUserName(true);
                password = VariableManager.ExpandVariables(Password);
                // When overridePromptFor is false, the cached logged-in name and the cached
                // password replace the logon name and the expanded stored password.
                if (overridePromptFor == false)
                {
                    username = LoggedUserName;
                    password = StringUtils.SecureStringToString(cachePassword);
                }
            }

            // Order matters. LoginInternal may change the username and password through ref and
            // sets LoginInfo.Result. Both two-factor steps read that result. The offline hash is
            // taken from the final password before ConnectToServer runs.
            LoginInternal(useCredentials, ref username, ref password, true, false);
            Login2FARequirementsStep(username, password, useCredentials);
            Login2FAStep(password, username);
            OfflineEngine.OfflineHash = this.HashPassword(password);
            OfflineEngine.OfflineUserName = this.GetLogonUserName(true);
            ConnectToServer(username, password, !PromptForPassword, true);

            // The value returned is whatever LoginInfo.Result holds after ConnectToServer.
            return LoginInfo.Result;
        }

        /// <summary>
        /// Does nothing if the client is cancelled or the server has no two-factor mode. After a
        /// successful login without forceTwoFactor, TwoFactorInfo is rebuilt only when its type
        /// differs from the server's type. Otherwise the user is prompted. A result of
        /// WaitingClientConsent, LoginFailed2FA or LoginFailed is stored, and ConnectToServer is
        /// called with the client marked cancelled. Any other result returns with no state changed.
        /// </summary>
        public void Login2FARequirementsStep(string userName, string password, bool useCredentials, bool forceTwoFactor = false)
        {
            if (Client.UserCanceled)
            {
                return;
            }

            if (!IsTwoFactorServerRequired && !IsTwoFactorServerOptional)
            {
                return;
            }

            if (LoginInfo.Result == ServerLoginResult.LoginSucces && !forceTwoFactor)
            {
                if (this.TwoFactorInfo != null && this.TwoFactorInfo.AuthenticationType != LoginInfo.TwoFactorEntity.TwoFactorAuthenticationType)
                {
                    TwoFactorInfo = NewTwoFactorInfo(LoginInfo);
                }

                return;
            }

            TwoFactorInfo = NewTwoFactorInfo(LoginInfo);
            var promptResult = PromptForTwoFactor();

            if (promptResult == ServerLoginResult.WaitingClientConsent)
            {
                // Marking the client cancelled makes the following Login2FAStep return false at
                // once.
                Client.UserCanceled = true;
                LoginInfo.Result = ServerLoginResult.WaitingClientConsent;
                ConnectToServer(userName, password, useCredentials, false);
                return;
            }

            if (promptResult == ServerLoginResult.LoginFailed2FA)
            {
                Client.UserCanceled = true;
                LoginInfo.Result = ServerLoginResult.LoginFailed2FA;
                ConnectToServer(userName, password, useCredentials, false);
                return;
            }

            if (promptResult != ServerLoginResult.LoginFailed)
            {
                return;
            }

            Client.UserCanceled = true;
            LoginInfo.Result = ServerLoginResult.LoginFailed;
            ConnectToServer(userName, password, useCredentials, false);
        }

        /// <summary>
        /// Returns true with no further work when two-factor is not required and
        /// HasUniqueAllowedTwoFactorDevice is false, or when login already succeeded and
        /// forceTwoFactor is not set. The mobile-app type goes through device selection.
        /// WinAuthenticator returns false without prompting. Every other type retries through
        /// LoginAfterTwoFactor.
        /// </summary>
        public bool Login2FAStep(string password, string userName, bool throwExceptions = true, bool forceTwoFactor = false)
        {
            if (Client.UserCanceled)
            {
                return false;
            }

            if (!IsTwoFactorServerRequired)
            {
                if (!HasUniqueAllowedTwoFactorDevice())
                {
                    return true;
                }
            }

            if (LoginInfo.Result == ServerLoginResult.LoginSucces && !forceTwoFactor)
            {
                return true;
            }

            if (TwoFactorInfo.AuthenticationType == TwoFactorAuthenticationType.RDMSMobileApp)
            {
                if (!ShowTwoFactorAuthDevices(userName, password, TwoFactorInfo))
                {
                    UIService.ShowValidationMessage(MsgResources.YouMustSelectAValid2FADevice);
                    return false;
                }

                // The user can cancel during device selection. This throws or returns false
                // depending on throwExceptions.
                if (UserCancelled)
                {
                    if (throwExceptions) throw new UserCancelConnectionException();
                    return false;
                }

                return true;
            }

            if (TwoFactorInfo.AuthenticationType == TwoFactorAuthenticationType.WinAuthenticator)
            {
                return false;
            }

            if (Client.UserCanceled)
            {
                return false;
            }

            // The loop starts at Yes. LoginAfterTwoFactor updates result through ref on each
            // attempt, and a result of None ends the retries without success, which then throws or
            // returns false.
            var result = DialogResult.Yes;
            while (result != DialogResult.None)
            {
                if (LoginAfterTwoFactor(ref result, userName, password))
                {
                    return true;
                }
            }

            if (throwExceptions) throw new UserCancelConnectionException();
            return false;
        }
    }
}
