using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models.DPS;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The user interface of the host application: messages, prompts, editors and the main window.
    /// The host registers its implementation in the ServiceContainer; callers reach it through Kernel.UIService.
    /// </summary>
    public interface IUIService
    {
        #region Application

        IMainForm FrmMain { get; }

        bool HasMainForm { get; }

        bool Initialized { get; }

        bool DisablePromptGoOffline { get; }

        ViewMode ViewMode { get; }

        void ApplyFilter();

        void RefreshView(bool forceRefresh = true);

        void RefreshViewAsync(bool forceRefresh, bool keepSelection);

        void RefreshAllConnectionView();

        void RefreshDataSources();

        void LoadAllConnectionView(bool forceRefresh);

        void RestoreApplication(IMainForm form, bool maximize);

        void ExitApplication();

        void ExecuteEntry(Connection connection, OpenConnectionMode mode);

        void ShowPackDataSource();

        void Sleep(int milliseconds);

        #endregion

        #region Messages

        DialogResult ShowErrorMessage(string message, bool modal = true);

        DialogResult ShowErrorMessage(string message, BaseResultEntity result, bool modal = true);

        DialogResult ShowErrorMessage(string message, string details, bool modal = true);

        void ShowErrorDetailMessage(Exception exception);

        void ShowMessage(string message);

        void ShowWarningMessage(string message, bool modal = true);

        void ShowValidationMessage(string message);

        void ShowFeatureNotSupported(string message = null);

        void ShowExpiredSubscriptionMessage();

        void ShowRDMOExpiredSubscriptionMessage(string message);

        void ShowRDMOMessage(string message);

        DialogResult ShowSchemaError(Exception exception);

        bool ShowConfirmationMessage(string message, bool defaultYes = true, MessageBoxIcon icon = MessageBoxIcon.Question);

        bool ShowCustomConfirmationMessage(string message, string confirmText, string cancelText);

        bool ShowOKCancelConfirmationMessage(string message);

        ActionResult ShowOKCancelWarningMessage(string message);

        DialogMessageResponse ShowYesNoQuestionMessage(string message);

        UIDialogResult ShowYesNoCancelMessage(Core.IWindow owner, string message, string yesText, string noText);

        DialogResult ShowQuestionMessage(string message, string firstButtonText, string secondButtonText);

        SystemMessageResult ShowSystemMessage(string message);

        Android.App.Result ShowGenericModalMessageDialog(string title, string message, DialogType dialogType, params string[] buttons);

        Android.App.Result ShowSecureValuePromptDialog(string title, string message, out SecretString value, bool masked);

        string ShowTextFieldSheetAlert(string title, string message, Func<string, bool> validate, string defaultValue = null, bool masked = false);

        string ShowLoginPassword(string message, Core.IWindow owner);

        string ShowSelectFromStringList(string selectedValue, string message, string[] values);

        void ShowWaitProgress(string message, bool canCancel = false);

        void ShowWaitProgress(string message, Action action, Core.IWindow owner = null);

        void HideWaitProgress();

        #endregion

        #region Entries

        bool PromptBeforeConnectionMessage(ConnectionEvents events);

        bool ShowConnectionAlreadyOpenedConfirmation(Connection connection, string userName, string loggedUserName, string connectionUserName, string machineName, string startDateTime, string prompt, string processName);

        ConnectionStatusMessageResult ShowConnectionStatusMessage(Connection connection, string message);

        DialogResult ShowVPNAutocloseConfirmation(Connection connection);

        void ShowWaitingForVPN(int time);

        IConnectionEditorResult ShowConnectionEditor(ConnectionEditorParameters parameters);

        BaseConnectionOverride ShowConnectionOverrideView(Connection connection, BaseConnectionOverride connectionOverride, ConnectionOverrideMode mode);

        BaseConnectionOverride ShowCredentialOverrideView(Connection connection, BaseConnectionOverride connectionOverride, ConnectionOverrideMode mode);

        BaseConnectionOverride ShowDataEntryOverrideView(Connection connection, BaseConnectionOverride connectionOverride, ConnectionOverrideMode mode);

        BaseConnectionOverride ShowGroupOverrideView(Connection connection, BaseConnectionOverride connectionOverride, ConnectionOverrideMode mode);

        SelectTemplateResult ShowSelectTemplate(Connection[] templates, bool allowBlank, bool multiSelect);

        SelectCredentialTypeResult SelectCredentialType();

        void EditContactCredentials(global::RemoteDesktopManager.AddOn.CredentialInfo credentialInfo, bool isViewMode);

        #endregion

        #region Data sources

        BaseConnectionDataSource SelectDataSource();

        SelectRepositoryResult ShowSelectRepository(List<RepositoryEntity> repositories);

        IRDMSLoginResult ShowRDMSLogin(string userName, string password, bool tryGoOffline, bool offlineOnly, bool showSaveAsDefaultOption, bool readOnlyUserName);

        IRDMOLoginResult ShowRDMOLogin(string email, string password, RDMOLoginMode mode, bool automaticSignIn);

        IMySQLLoginResult ShowMySQLLogin(string userName, bool userNameEditable, string database, bool offline);

        SQLServerLoginResult ShowSQLServerLogin(string userName, bool userNameEditable, string database, string domain, bool integratedSecurity, bool offline, bool integratedSecurityOnly, bool rememberCredentialsVisible);

        ISQLiteLoginResult ShowSQLiteLogin();

        ISQLiteLoginResult ShowSQLiteChangePassword(bool askCurrentPassword);

        IUserLoginResult ShowUserLogin(string userName, string domain, string password);

        DialogResult ShowUnableToConnectToDataSource(BaseConnectionDataSource dataSource, Exception exception, string message, bool canGoOffline, bool silent);

        DialogResult ShowUnableToConnectToDataSource(BaseConnectionDataSource dataSource, string message, bool canGoOffline);

        bool ShowChangePassword(SecuritySubDataSource security, UserEntity user, bool isAdministrator, bool mustChange);

        bool ShowRDMSChangePassword(Guid? changePasswordID, SecuritySubDataSource security, bool isAdministrator, CustomUserPasswordPolicy passwordPolicy);

        string GetDropboxAccessToken(string appKey);

        SslCertificateVerifyResponse ShowCertificateTrustPrompt(SslCertificateVerifyCode code, X509Certificate certificate);

        #endregion

        #region Two-factor authentication

        bool ConfigureAzureMFAPreconfigured(TwoFactorInfo twoFactorInfo);

        bool ConfigureDuoPreconfigured(TwoFactorInfo twoFactorInfo, RDMSConnectionDataSource dataSource, TwoFactorUsageMode mode, ISecurityManager securityManager);

        bool ConfigureEmailAuthenticatorPreconfigured(TwoFactorInfo twoFactorInfo, string email, ISecurityManager securityManager, Guid userID);

        bool ConfigureGoogleAuthenticator(TwoFactorInfo twoFactorInfo, bool canCancel);

        bool ConfigureGoogleAuthenticatorPreconfigured(TwoFactorInfo twoFactorInfo, bool canCancel);

        bool ConfigureSmsPreconfigured(TwoFactorInfo twoFactorInfo, bool? twilioActivated);

        bool ConfigureYubikeyPreconfigured(TwoFactorInfo twoFactorInfo);

        DuoDevice SelectDuoDevice(DuoDevice[] devices);

        DuoAuthenticationResult ShowDuoAuthenticationLogin(DuoDevice device, TwoFactorUsageMode mode, string userName, Func<DuoCapability, string, string, RDMSLoginInfo> login);

        IRDMS2FLoginResult ShowInvalid2FACredentials(string userName);

        IRDMS2FLoginResult ShowInvalid2FACredentialsLocked(string userName, out int lockTime);

        #endregion

        #region Password managers

        PasswordManagerLoginResult ShowLastPassLogin(string accountName);

        LastPassTwoFactorResult ShowLastPassTwoFactorAuthentication(Daldevel.LastPassManagement.Ui.SecondFactorMethod method);

        bool ShowLastPassTwoFactorMessage(string methodName);

        PasswordManagerEntryResult ShowSelectLastPassEntry(CredentialsConnection connection);

        PasswordManagerLoginResult ShowOnePasswordLogin(string databaseName);

        PasswordManagerAccess.OnePassword.Passcode ShowOnePasswordTwoFactorLogin();

        PasswordManagerEntryResult ShowSelectOnePasswordEntry(CredentialsConnection connection);

        PasswordManagerLoginResult ShowPasswordBoxLogin(string accountName);

        PasswordManagerEntryResult ShowSelectPasswordBoxEntry(CredentialsConnection connection);

        PMProToken ShowPMProAccountEditor(Core.IWindow owner, PMProToken token, bool isNew, bool canTest);

        #endregion

        #region RDM Online support

        ISupportMessageResult ShowRDMOSendSupportMessageView(EmailInfo emailInfo, bool includeInfo, Core.IWindow owner);

        EmailInfo ShowRDMOSendErrorMessageView(EmailInfo emailInfo, Core.IWindow owner);

        EmailInfo ShowRDMOSendDBSchemaMessageView(EmailInfo emailInfo, string body, Core.IWindow owner);

        #endregion
    }
}
