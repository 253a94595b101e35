using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The login steps of <see cref="RDMSConnectionDataSource"/> that its pieces call under other names than those they
    /// are held under (the short name hands on to the step), the second-factor prompts, and the reading helpers.
    /// </summary>
    public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
    {
        private const string SecureApiKey = "RDMSConnectionDataSource";

        private const int LicenseExpirationNoticeDays = 30;

        #region Login steps

        /// <summary>
        /// The first step of a login. While the server waits for the second factor, no session is open yet: the
        /// credentials are kept for the two-factor steps of <see cref="Login(bool)"/>, which complete the login.
        /// </summary>
        private void InitLogin(string userName, string password, bool keepPassword, bool completeLogin)
        {
            if (!completeLogin && LoginInfo?.TwoFactorEntity != null)
            {
                LoggedUserName = userName;
                cachePassword = password.ToSecureString();
                return;
            }

            OnLoginSuccessful(userName, password, keepPassword, completeLogin);
        }

        private void ConnectToServer(string userName, string password, bool keepPassword, bool completeLogin)
        {
            OnLoginSuccessful(userName, password, keepPassword, completeLogin);
        }

        private void LoginInternal(bool prompt, ref string userName, ref string password, bool showError, bool promptForDataSource)
        {
            ConnectRdmsServer(prompt, ref userName, ref password, showError, promptForDataSource);
        }

        /// <summary>
        /// The login of last resort: asks the user for the credentials, then logs in with them.
        /// </summary>
        private void LoginOffline(ref string userName, ref string password, bool showError, bool prompt, string publicIP, bool canShowOffline, bool promptForDataSource)
        {
            OnCredentialsAsk(ref userName, ref password, canShowOffline, false, null);

            var parameters = new LoginParameters
            {
                Version = ApplicationManager.Version,
                Platform = ApplicationManager.Descriptor.ClientPlatform.ToString(),
                Client = ApplicationManager.Descriptor.ClientApplication.ToString(),
                PublicIPAddress = publicIP,
                Password = password,
                RepositoryID = RepositoryID
            };

            LoginInfo = LoginRdms(userName, parameters);
            InitLogin(userName, password, prompt, !string.IsNullOrEmpty(LoginInfo.SessionKey));
        }

        /// <summary>
        /// Logs in without the server, against the credentials kept from the last login.
        /// </summary>
        private RDMSLoginInfo LoginOfflineUser(string userName, string password, bool promptForDataSource)
        {
            bool valid = PromptLogin(userName, password);
            return new RDMSLoginInfo(valid ? ServerLoginResult.ValidOffline : ServerLoginResult.UserPasswordMismatch);
        }

        private RDMSLoginInfo LogUser(string userName, string password, string twoFactorID, TwoFactorInfo twoFactorInfo)
        {
            return Login(userName, password, twoFactorID, twoFactorInfo);
        }

        private RDMSLoginInfo OnDuoLogin(DuoCapability selectedDuoFactorType, string selectedDuoFactorID, string validationCode)
        {
            return Login(selectedDuoFactorType, selectedDuoFactorID, validationCode);
        }

        /// <summary>
        /// Keeps what an offline login will check the user against.
        /// </summary>
        private void OnLoggedIn()
        {
            IsLogged = true;
            OfflineEngine.OfflineUserName = GetLogonUserName(true);

            string password = GetPassword();
            if (!string.IsNullOrEmpty(password))
            {
                OfflineEngine.OfflineHash = HashPassword(password);
            }
        }

        private void LogOut(Exception loginError)
        {
            LogManager.LogSilentError(loginError);
            Logoff(false);
        }

        private void ResetLoginInfo()
        {
            LoginInfo = null;
        }

        private string GetPassword()
        {
            return GetCachePassword();
        }

        private string GetLogonUserName(bool expandVariables)
        {
            return GetUserName(expandVariables);
        }

        private string GetDataSourceAccountName()
        {
            return GetTwoFactorAccountName();
        }

        private string GetUserType()
        {
            return GetTwoFactorAccountName();
        }

        private static string GetSecureApiKey()
        {
            return SecureApiKey;
        }

        private string HashPassword(string password)
        {
            return EncryptionManager.CreateHash(password);
        }

        private bool IsWindowsAuthenticationAllowed()
        {
            return IsWindowsAuthenticationEnabled();
        }

        private bool CheckWindowsAuthentication()
        {
            return IsWindowsAuthenticationEnabled();
        }

        private bool IsWindowsAuthenticationDisabled()
        {
            return !IsWindowsAuthenticationEnabled();
        }

        private bool AllowsUserInteraction()
        {
            return ThreadManager.CanPromptFromCurrentThread && !TestLoginMode;
        }

        /// <summary>
        /// The name of the Azure AD user the server logged in.
        /// </summary>
        private bool TryGetAzureADUserName(out string userName)
        {
            userName = LoginInfo?.User?.UserSecurity?.Name;
            return !string.IsNullOrEmpty(userName);
        }

        private bool ChangeExpiredUserPassword()
        {
            return AskChangePassword2();
        }

        private bool LetUserChangeExpiredPassword()
        {
            return AskChangePassword();
        }

        private void ShowWelcomeMessageIfAvailable(DateTime? expiration, string key)
        {
            NotifyCountdown(expiration, key);
        }

        #endregion

        #region Second factor

        private TwoFactorInfo NewTwoFactorInfo(RDMSLoginInfo loginInfo)
        {
            return GetTwoFactorInfo(loginInfo);
        }

        private ServerLoginResult PromptForTwoFactor()
        {
            return TwoFactorLogin();
        }

        private bool ShowTwoFactorAuthDevices(string userName, string password, TwoFactorInfo twoFactorInfo)
        {
            return OnTwoFactorDeviceRegister(userName, password, twoFactorInfo);
        }

        /// <summary>
        /// The second factor can be skipped when it is optional, unless the user has a single device for it.
        /// </summary>
        private bool HasUniqueAllowedTwoFactorDevice()
        {
            var devices = LoginInfo?.TwoFactorEntity?.DuoDevices;
            return devices != null && devices.Count() == 1;
        }

        private bool CanCancelTwoFactorConfiguration()
        {
            return !IsTwoFactorServerRequired;
        }

        private int twoFactorTimeToLock;

        /// <summary>
        /// One try at the code of the second factor; the result stops the tries once the code was accepted.
        /// </summary>
        private bool LoginAfterTwoFactor(ref System.Windows.Forms.DialogResult result, string userName, string password)
        {
            if (OnValidateTwoFactorCredentials(ref twoFactorTimeToLock, userName, password))
            {
                result = System.Windows.Forms.DialogResult.OK;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Asks the user for the code of the second factor and logs in again with it.
        /// </summary>
        private bool PromptTwoFactorCode()
        {
            return OnValidateTwoFactorCredentials(ref twoFactorTimeToLock, GetUserName(), GetPassword());
        }

        /// <summary>
        /// Logs in again while the server waits for the user to approve the login elsewhere (push, sign-in page).
        /// </summary>
        private bool ConfirmTwoFactorOutOfBand()
        {
            LoginInfo = Login(GetUserName(), GetPassword(), string.Empty, TwoFactorInfo);
            return LoginInfo != null && (LoginInfo.Result == ServerLoginResult.Success || LoginInfo.Result == ServerLoginResult.Valid);
        }

        private bool InvokeOTPGoogleAuthWithDialogTwoFactorLogin()
        {
            return PromptTwoFactorCode();
        }

        private bool InvokeOTPSecurityQuestionWithDialogTwoFactorLogin()
        {
            return PromptTwoFactorCode();
        }

        private bool InvokeOTPEmailWithDialogTwoFactorLogin()
        {
            Client.SendValidationCodeEmail();
            return PromptTwoFactorCode();
        }

        private bool InvokeOTPSMSWithDialogTwoFactorLogin()
        {
            Client.SendValidationCodeSms();
            return PromptTwoFactorCode();
        }

        private bool InvokeRadiusTwoFactorLogin()
        {
            return PromptTwoFactorCode();
        }

        private bool InvokeYubikeyTwoFactorLogin()
        {
            return PromptTwoFactorCode();
        }

        private bool InvokeDuoTwoFactorLogin()
        {
            return OnTwoFactorDeviceRegister(GetUserName(), GetPassword(), TwoFactorInfo)
                && LoginInfo != null && (LoginInfo.Result == ServerLoginResult.Success || LoginInfo.Result == ServerLoginResult.Valid);
        }

        private bool InvokeOneLoginTwoFactorLogin()
        {
            return ConfirmTwoFactorOutOfBand();
        }

        private bool InvokeIdentityServerLogin()
        {
            return ConfirmTwoFactorOutOfBand();
        }

        private bool InvokeAzureMFATwoFactorLogin()
        {
            return ConfirmTwoFactorOutOfBand();
        }

        #endregion

        #region Licence expiration

        /// <summary>
        /// The note kept in the options that the user saw the expiration notice of a licence (created when asked).
        /// </summary>
        private IgnoredSystemMessageInfo IgnoredSystemMessage(string licenseKey, DateTime expiration, bool createIfMissing)
        {
            var messages = OptionManager.OptionExtension.IgnoredSystemMessageList;
            var item = messages.FirstOrDefault(m => m.DBID == licenseKey);
            if (item == null && createIfMissing)
            {
                item = new IgnoredSystemMessageInfo(licenseKey);
                messages.Add(item);
            }

            return item;
        }

        /// <summary>
        /// Tells the user the server licence expires soon; true when the user does not want to be told again.
        /// </summary>
        private bool PromptLicenseExpiration(TimeSpan timeLeft)
        {
            int days = Math.Max(0, Math.Min(LicenseExpirationNoticeDays, timeLeft.Days));
            return UIService.ShowConfirmationMessage(string.Format(
                "The Remote Desktop Manager Server licence expires in {0} day(s). Do not show this notice again until it changes?", days));
        }

        #endregion

        #region Entries

        private List<Connection> AddConnectionsFromEntityData(ConnectionInfoEntity[] entities)
        {
            return GetConnections(entities);
        }

        private void BuildConnectionTreeStructure(List<ConnectionInfoWrapper> wrappers, List<Connection> result)
        {
            realProcessConnectionForLoad(wrappers.Where(w => w.Entity != null)
                .Select(w => new RDMSConnectionDatabaseConnectionInformationEntity { Entity = w.Entity }), result);
        }

        private DataSourceSettings EntityToDataSourceSettings(DataSourceSettingsEntity entity)
        {
            return processDataSourceSetting(entity);
        }

        /// <summary>
        /// An entry read from the data source is kept when it could be read.
        /// </summary>
        private static bool checkIgnoredFlag(RDMSConnectionDatabaseConnectionInformationEntity entity, DebugStopwatch additionals, DebugStopwatch storage, DebugStopwatch deserialization)
        {
            return entity != null && entity.Connection != null;
        }

        /// <summary>
        /// Links every node of the credential tree to its parent.
        /// </summary>
        private void ProcessTags(EntrySummary summary)
        {
            if (summary == null || summary.Children == null)
            {
                return;
            }

            foreach (var child in summary.Children.Where(c => c != null))
            {
                child.Parent = summary;
                ProcessTags(child);
            }
        }

        /// <summary>
        /// Logs the entries that belong to neither the current vault nor the global one.
        /// </summary>
        private void ValidateRepositoryIntegrity(IEnumerable<Connection> connections)
        {
            string globalRepository = RepositoryManager.GlobalRepositoryID.ToString();
            foreach (var connection in connections.Where(c => c != null && !string.IsNullOrEmpty(c.RepositoryID)))
            {
                if (!string.IsNullOrEmpty(RepositoryID)
                    && !string.Equals(connection.RepositoryID, RepositoryID, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(connection.RepositoryID, globalRepository, StringComparison.OrdinalIgnoreCase))
                {
                    LogManager.LogDebug(string.Format("Entry {0} belongs to vault {1}, not to the current vault {2}", connection.ID, connection.RepositoryID, RepositoryID), DebugLevel.Debug, false);
                }
            }
        }

        /// <summary>
        /// An entry sent by the server, kept while its connection is built.
        /// </summary>
        private sealed class ConnectionInfoWrapper
        {
            public ConnectionInfoWrapper(ConnectionInfoEntity entity)
            {
                Entity = entity;
            }

            public ConnectionInfoEntity Entity { get; private set; }

            public void ReleaseEntity()
            {
                Entity = null;
            }
        }

        #endregion
    }
}
