using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
    {
        #region Methods

        private bool ConfigureGoogleAuthenticator()
        {
            var twoFactorInfo = new TwoFactorInfo();
            if (!UIService.ConfigureGoogleAuthenticatorPreconfigured(twoFactorInfo, CanCancelTwoFactorConfiguration()))
            {
                Client.UserCanceled = true;
                return false;
            }

            Login(UserName, GetPassword(), string.Empty, twoFactorInfo);
            IsLogged = true;

            if (Client.SaveTwoFactorInfo(twoFactorInfo).Result == SaveResult.Success)
            {
                UIService.ShowMessage(MsgResources.TwoFactorConfigurationSuccessed);
                return true;
            }

            UIService.ShowMessage(MsgResources.UnableToSaveTwoFactor);
            Logoff(true);
            return false;
        }

        private void OnLoginSuccessful(string userName, string password, bool keepPassword, bool completeLogin = true)
        {
            if (LoginInfo == null)
                LoginInfo = new RDMSLoginInfo(IsOffline ? ServerLoginResult.Valid : ServerLoginResult.None);

            if (Client.UserCanceled)
                return;
            if (IsLogged)
                return;

            Exception loginError;
            switch (LoginInfo.Result)
            {
                case ServerLoginResult.Valid:
                case ServerLoginResult.ExpiredPassword:
                case ServerLoginResult.GracePeriod:
                case ServerLoginResult.TwoFactorMustChangePassword:
                case ServerLoginResult.PasswordChangeRequired:
                case ServerLoginResult.ValidOffline:
                    IsLogged = LoginInfo.Result == ServerLoginResult.Valid || LoginInfo.Result == ServerLoginResult.GracePeriod;
                    LoggedUserName = userName;
                    cachePassword = password.ToSecureString();
                    overridePromptFor = true;
                    if (keepPassword)
                    {
                        Password = AlwaysAskForPassword ? null : password;
                        OptionManager.SaveOptions(false);
                    }

                    if (!completeLogin)
                    {
                        IsLogged = false;
                        return;
                    }

                    if (LoginInfo.Result == ServerLoginResult.GracePeriod)
                        UIService.ShowMessage(MsgResources.YourRemoteDesktopManagerServerSubscriptionIsExpiredYouAreInGracePeriod);
                    else
                        ShowWelcomeMessageIfAvailable(LoginInfo.ServerExpiration, ID.ToString());

                    lastServerVersion = LoginInfo.ServerVersion;

                    DataSourceManager.AddSessionState(new DataSourceSessionState(ID.ToString(), LoggedUserName, string.Empty, cachePassword));

                    if (LoginInfo.NeedToChangePasswordID != Guid.Empty)
                    {
                        if (LoginInfo.User.UserSecurity.ServerUserType == ServerUserType.ClientSideProvider)
                        {
                            if (!LetUserChangeExpiredPassword())
                                return;
                        }
                        else if (!ChangeExpiredUserPassword())
                            return;

                        LoginInfo.NeedToChangePasswordID = Guid.Empty;
                    }

                    OnLoggedIn();
                    return;

                case ServerLoginResult.AccountNotFound:
                    loginError = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.YourRemoteDesktopManagerServerSubscriptionIsExpired : LoginInfo.ErrorMessage);
                    LogOut(loginError);
                    UserCancelled = true;
                    throw loginError;

                case ServerLoginResult.AccountExpired:
                    loginError = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.TheCurrentDataSourceSubscriptionIsInvalid : LoginInfo.ErrorMessage);
                    LogOut(loginError);
                    UserCancelled = true;
                    throw loginError;

                case ServerLoginResult.AccountDisabled:
                    loginError = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.TheUserIsDisabled : LoginInfo.ErrorMessage);
                    LogOut(loginError);
                    UserCancelled = true;
                    throw loginError;

                case ServerLoginResult.AccountPending:
                    loginError = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.RDMSUserIsNotApproved : LoginInfo.ErrorMessage);
                    LogOut(loginError);
                    UserCancelled = true;
                    throw loginError;

                case ServerLoginResult.LockedAccount:
                    loginError = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.TheUserIsLocked : LoginInfo.ErrorMessage);
                    LogOut(loginError);
                    UserCancelled = true;
                    throw loginError;

                case ServerLoginResult.TwoFactorServerActivatedClientForbidden:
                    loginError = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.RDMSTwoFactorActivatedNotAllowedClientSide : LoginInfo.ErrorMessage);
                    Client.UserCanceled = true;
                    LogOut(loginError);
                    UserCancelled = true;
                    return;

                case ServerLoginResult.TwoFactorEmailConfigurationForbidden:
                    loginError = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.RDMSTwoFactorYouCantConfigureEmail : LoginInfo.ErrorMessage);
                    LogOut(loginError);
                    UserCancelled = true;
                    throw loginError;

                case ServerLoginResult.TwoFactorSmsConfigurationForbidden:
                    loginError = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.RDMSTwoFactorYouCantConfigureSMS : LoginInfo.ErrorMessage);
                    LogOut(loginError);
                    UserCancelled = true;
                    throw loginError;

                case ServerLoginResult.ServerNotResponding:
                    string notRespondingMessage = MsgResources.DVLSNotResponding;
                    if (!string.IsNullOrEmpty(LoginInfo.ErrorMessage))
                        notRespondingMessage = string.Concat(notRespondingMessage, Environment.NewLine, Environment.NewLine, LoginInfo.ErrorMessage);
                    throw new TryGoOfflineException(notRespondingMessage);

                case ServerLoginResult.NotApproved:
                    loginError = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.AccessToTheDataSourceRefusedPleaseContactYourAdministrator : LoginInfo.ErrorMessage);
                    Client.UserCanceled = true;
                    LogOut(loginError);
                    UserCancelled = true;
                    return;

                default:
                    loginError = new RDMSLoginException(string.IsNullOrWhiteSpace(LoginInfo.ErrorMessage) ? MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials : LoginInfo.ErrorMessage);
                    LogOut(loginError);
                    throw loginError;
            }
        }

        private bool OnTwoFactorDeviceRegister(string username, string password, TwoFactorInfo twoFactorInfo)
        {
            if (LoginInfo.TwoFactorEntity == null || ArrayUtils.IsNullOrEmpty(LoginInfo.TwoFactorEntity.DuoDevices))
                return false;

            DuoDevice device = LoginInfo.TwoFactorEntity.DuoDevices.ToArray()[0];
            if (LoginInfo.TwoFactorEntity.DuoDevices.Count() > 1)
            {
                DuoDevice selectedDevice = UIService.SelectDuoDevice(LoginInfo.TwoFactorEntity.DuoDevices.ToArray());

                if (selectedDevice == null)
                {
                    Client.UserCanceled = true;
                    return false;
                }
                device = selectedDevice;
            }

            var duoSettings = Client.GetDuoSettings();

            DuoManager.SetSettings(duoSettings.IntegrationKey, duoSettings.SecretKey, duoSettings.ApiHostname);

            var duoResult = UIService.ShowDuoAuthenticationLogin(device, TwoFactorUsageMode.Setup, username, OnDuoLogin);
            if (duoResult.Canceled)
            {
                Client.UserCanceled = true;
                return true;
            }

            var loginInfo = !string.IsNullOrEmpty(duoResult.Passcode) ? Login(username, password, duoResult.Passcode, null) : duoResult.LoginInfo;

            if (loginInfo == null)
            {
                Client.UserCanceled = true;
                return true;
            }

            LoginInfo = loginInfo;
            return true;
        }

        private bool ChangeUserPassword()
        {
            return false;
        }

#if DUPLICATE_MEMBERS // also in Source/Services.Android/DataSources/RDMSConnectionDataSource.cs, in full: one copy builds
        private bool ConfigureTwoFactor()
        {
            return false;
        }
#endif

        private bool OnValidateTwoFactorCredentials(ref int timeToLock, string username, string password)
        {
            IRDMS2FLoginResult twoFactorResult = null;
            int lockTime = timeToLock;
            ThreadManager.Invoke(() => twoFactorResult = lockTime != 0 ? UIService.ShowInvalid2FACredentialsLocked(username, out lockTime) : UIService.ShowInvalid2FACredentials(username), false);

            if (twoFactorResult != null && !twoFactorResult.Canceled)
            {
                // Login with the correct 2FA credentials.
                LoginInfo = Login(username, password, twoFactorResult.ValidationCode, null);

                if (LoginInfo.Result == ServerLoginResult.Valid)
                    return true;

                ResetLoginInfo();
                timeToLock--;
                return false;
            }

            if (twoFactorResult.GoOffline)
                throw new GoOfflineException();

            throw new UserCancelConnectionException();
        }

        private void OnCredentialsAsk(ref string userName, ref string password, bool tryGoOffline, bool ConfigTwoFactor, string message, bool showSaveAsDefaultOption = true, bool hideAskForPasswordOnLaunch = false)
        {
            if (PromptForUserName)
                userName = string.Empty;

            IRDMSLoginResult requestLogin = UIService.ShowRDMSLogin((PromptForUserName ? string.Empty : userName), string.Empty, tryGoOffline, false, showSaveAsDefaultOption, false);

            if (requestLogin.Canceled)
                throw new UserCancelConnectionException();

            if (requestLogin.GoOffline)
                throw new GoOfflineException();

            string newUserName = userName;
            string newPassword = password;
            UIService.ShowWaitProgress(MsgResources.ConnectingToRemoteDesktopManagerServer, () =>
            {
                newUserName = requestLogin.UserName;
                newPassword = requestLogin.Password;
            }, null);

            userName = newUserName;
            password = newPassword;
        }

        private bool TryGoOffline(TimeSpan timeTryConnect)
        {
            return false;
        }

        #endregion Methods
    }
}
