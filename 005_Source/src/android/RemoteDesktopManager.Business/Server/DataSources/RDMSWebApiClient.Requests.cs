using System;
using System.Net;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models.DPS;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Business.Twilio.Model;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Server.ApiWrapper;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.ApiWrapper.Models.Pam.Dto;
using Daldevel.Server.EntryNextAction;
using Daldevel.Server.Models;
using Daldevel.Server.Pam.Dto;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The requests of <see cref="RDMSWebApiClient"/> that its other pieces call or that callers use through
    /// <see cref="IRDMSClient"/>: each one goes to the server through 003's <see cref="RDMSWebClient"/>, before login on
    /// the bare web client (<c>webClient</c>), after login on the logged-in one (<c>ApiClient</c>), and hands back the unwrapped result.
    /// </summary>
    public sealed partial class RDMSWebApiClient : IRDMSClient
    {
        private const int DefaultTwoFactorEmailInterval = 10;

        /// <summary>
        /// Set at construction: an expired session is logged in again and the request retried.
        /// </summary>
        private bool retryExpiredSession;

        #region Web client

        /// <summary>
        /// The web client as it is, without logging in (created by <see cref="PrepareLogin"/>).
        /// </summary>
        private RDMSWebClient webClient
        {
            get => m_webClient;
            set => m_webClient = value;
        }

        /// <summary>
        /// An offline data source has no server to prepare a login for.
        /// </summary>
        private bool IsOffline => DataSource == null || DataSource.IsOffline;

        private void EndTransaction()
        {
            UpdateProfilerEnabled();
        }

        #endregion

        #region Execution

        private BaseResultEntity ExecuteResultAction<TResult>(WebApiFunction<TResult> action)
            where TResult : BaseResultEntity
        {
            return Save(action);
        }

        private TResult ExecuteDataAction<TResult>(WebApiFunction<InfoDataEntity<TResult>> action)
        {
            return GetData(action);
        }

        private BaseResultEntity ExecuteServicesAction<TResult>(WebApiFunction<TResult> action)
            where TResult : BaseResultEntity
        {
            return Save(action);
        }

        private BaseResultEntity ExecuteServicesOrLogAction<TResult>(WebApiFunction<TResult> action, ExecuteActionLogMode logMode)
            where TResult : BaseResultEntity
        {
            var result = (BaseResultEntity)ExecuteAction(action, logMode);

            if (result != null)
            {
                return result;
            }

            LogNoResult(action);
            return new BaseResultEntity { Result = SaveResult.Error };
        }

        private TResult ExecuteServicesActionOrDefault<TResult>(WebApiFunction<TResult> action)
            where TResult : BaseResultEntity
        {
            return ExecuteAction(action, ExecuteActionLogMode.None);
        }

        private TResult ExecuteServicesDataAction<TResult>(WebApiFunction<InfoDataEntity<TResult>> action)
        {
            return GetData(action);
        }

        private InfoDataEntity<bool> RunBackup()
        {
            return BackupNowRequest();
        }

        #endregion

        #region Login

        public RDMSLoginInfo Login(string userName, LoginParameters parameters)
        {
            var serverInfo = DataSource.ServerInfo;

            if (serverInfo != null && serverInfo.Failed)
            {
                return new RDMSLoginInfo(ServerLoginResult.ServerNotResponding);
            }

            parameters.LocalMachineName = EnvironmentUtils.MachineName;
            parameters.LocalUserName = SecurityManager.CurrentWindowsUserName;

            var dataEntity = ExecuteWithLogin(() => webClient.LoginRsa(userName, parameters));

            if (dataEntity?.Data == null)
            {
                return new RDMSLoginInfo(ServerLoginResult.Unknow) { ErrorMessage = dataEntity?.ErrorMessage };
            }

            var loginInfo = ToRDMSLogin(dataEntity.Data);
            LogProfilerLogs(loginInfo);

            return loginInfo;
        }

        public void LogOff()
        {
            if (m_webClient == null)
            {
                return;
            }

            try
            {
                AzureAuthManager.LogOut();
                m_webClient.LogOut();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }
        }

        public bool TouchProxy()
        {
            PrepareLogin();

            if (webClient == null)
            {
                return false;
            }

            try
            {
                var serverInformation = webClient.GetServerInformation();
                return serverInformation != null && serverInformation.Result == SaveResult.Success;
            }
            catch (WebException ex)
            {
                LogManager.LogDebug(ex);
                return false;
            }
        }

        public WebServerInfo GetServerInformation()
        {
            var dataEntity = ExecuteWithLogin(() => webClient.GetServerInformation());

            return dataEntity != null && dataEntity.Result == SaveResult.Success ? dataEntity.Data : null;
        }

        public DateTime? GetServerTime()
        {
            try
            {
                Guid id = Guid.NewGuid();
                string response = GetData(() => ApiClient.GetServerTime(id));

                var buffer = Convert.FromBase64String(response);
                var idBytes = new byte[16];
                var timeBytes = new byte[buffer.Length - idBytes.Length];
                Buffer.BlockCopy(buffer, 0, idBytes, 0, idBytes.Length);
                Buffer.BlockCopy(buffer, idBytes.Length, timeBytes, 0, timeBytes.Length);

                return id != new Guid(idBytes) ? (DateTime?)null : new DateTime(BitConverter.ToInt64(timeBytes, 0));
            }
            catch
            {
                return null;
            }
        }

        public byte[][] GetServerVersions()
        {
            try
            {
                return GetMultipleData(() => ApiClient.GetServerVersions());
            }
            catch
            {
                return null;
            }
        }

        public ServerDiagnostic GetServerDiagnostic()
        {
            return GetData(() => ApiClient.GetServerDiagnostic());
        }

        public UserEntity GetCurrentUser(string password)
        {
            var parameters = new LoginParameters
            {
                Password = password,
                RepositoryID = DataSource.RepositoryID,
                LocalMachineName = EnvironmentUtils.MachineName,
                LocalUserName = SecurityManager.CurrentWindowsUserName
            };

            return GetData(() => ApiClient.GetCurrentUser(parameters));
        }

        #endregion

        #region Two factor

        public DuoSettingsEntity GetDuoSettings()
        {
            return GetData<DuoSettingsEntity>(GetDuoSettingsWithLogin);
        }

        public bool GetForcePublicIPValidation()
        {
            return GetData<bool>(ExecuteBooleanRequestWithLogin);
        }

        public int GetTwoFactorEmailInterval()
        {
            var dataEntity = ExecuteWithLogin(() => webClient.GetTwoFactorEmailInterval());

            if (dataEntity != null && dataEntity.Result == SaveResult.Success)
            {
                return dataEntity.Data;
            }

            return DefaultTwoFactorEmailInterval;
        }

        public TwoFactorInfo GetTwoFactorInfo(string userSecurityEntityID)
        {
            return GetData(() => ApiClient.GetEncrypted2FAInfo(Guid.Parse(userSecurityEntityID)));
        }

        public BaseResultEntity SaveTwoFactorInfo(TwoFactorInfo twoFactorInfo)
        {
            PrepareLogin();

            var result = Save(() => ApiClient.SaveTwoFactorInfo(twoFactorInfo));
            if (result.Result == SaveResult.Success)
            {
                ((RDMSSecuritySubDataSource)DataSource.Security).ResetCachedUserTwoFactorInfo();
                DataSource.TwoFactorInfo = twoFactorInfo;
            }

            return result;
        }

        public BaseResultEntity SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo)
        {
            var result = Save(() => ApiClient.SaveTwoFactorInfo(userSecurityEntityID, twoFactorInfo));
            if (result.Result == SaveResult.Success)
            {
                ((RDMSSecuritySubDataSource)DataSource.Security).ResetCachedUserTwoFactorInfo();
                if (DataSource.LoginInfo?.User?.UserSecurity != null && DataSource.LoginInfo.User.UserSecurity.ID == Guid.Parse(userSecurityEntityID))
                {
                    DataSource.TwoFactorInfo = twoFactorInfo;
                }
            }

            return result;
        }

        public void SetResetTwoFactor(string userID, bool resetTwoFactor)
        {
            ExecuteAction(() => ApiClient.SetResetTwoFactor(userID, resetTwoFactor), ExecuteActionLogMode.NoLog);
        }

        public BaseResultEntity SendValidationCodeEmail()
        {
            return ExecuteWithLogin(() => webClient.SendValidationCodeEmail());
        }

        public BaseResultEntity SendValidationCodeEmail(string receipient, string secretKey)
        {
            return ExecuteWithLogin(() => webClient.SendValidationCodeEmail(receipient, secretKey));
        }

        public BaseResultEntity SendValidationCodeEmail(Guid userID, string receipient, string secretKey)
        {
            return Save(() => ApiClient.SendValidationCodeEmail(userID, receipient, secretKey));
        }

        public Message SendValidationCodeSms()
        {
            return ExecuteWithLogin(() => webClient.SendValidationCodeSms())?.Data;
        }

        public Message SendValidationCodeSms(string receipient, string secretKey)
        {
            return ExecuteWithLogin(() => webClient.SendValidationCodeSms(receipient, secretKey))?.Data;
        }

        public Message SendValidationCodeSms(Guid userID, string receipient, string secretKey)
        {
            return GetData(() => ApiClient.SendValidationCodeSms(userID, receipient, secretKey));
        }

        #endregion

        #region Data source

        public DataSourceSettingsEntity GetData(string proxyConnectionCacheID, byte[] version, string repositoryID)
        {
            var options = new DataOptionsEntity
            {
                ConnectionCacheID = proxyConnectionCacheID,
                Version = version,
                RepositoryID = repositoryID
            };

            return GetData(() => ApiClient.GetData(options));
        }

        public DataSourceInfoEntity GetDataSourceInfo()
        {
            return GetData<DataSourceInfoEntity>(GetDataSourceInfoRequest);
        }

        public DataSourcePermissionModel GetDataSourcePermissions()
        {
            return GetData<DataSourcePermissionModel>(GetDataSourcePermissionsRequest);
        }

        public DataSourceSettings GetEditDataSourceSettings()
        {
            return GetData<DataSourceSettings>(GetDataSourceSettingsRequest);
        }

        public DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories()
        {
            return GetMultipleData<DataSourceSettingHistoryEntity>(GetDataSourceSettingHistoriesRequest);
        }

        public string GetDataSourceSettingHistoryData(int historyData)
        {
            return GetData(() => ApiClient.GetDataSourceSettingHistoryData(historyData));
        }

        public bool DeleteDataSourceSettingHistory(int historyId)
        {
            var result = ExecuteAction(() => ApiClient.DeleteDataSourceSettingHistory(historyId), ExecuteActionLogMode.None);

            return result != null && result.Result == SaveResult.Success;
        }

        public CacheValues GetConnectionCacheIDAndVersion(Guid dataSourceID)
        {
            return GetData(() => ApiClient.GetConnectionCacheIDAndVersion(dataSourceID.ToString()));
        }

        public byte[] GetMaxSessionVersion(Guid dataSourceID)
        {
            return GetData(() => ApiClient.GetMaxSessionVersion(dataSourceID.ToString()));
        }

        public string GetConnectionOverridesHash()
        {
            return GetData<string>(GetConnectionOverridesHashRequest);
        }

        public BackupJobEntity GetBackupJob()
        {
            return GetData<BackupJobEntity>(GetBackupJobRequest);
        }

        public BackupLogEntity[] GetDatabaseBackupLogs(string backupLogId)
        {
            return GetMultipleData(() => ApiClient.GetDatabaseBackupLogs(backupLogId));
        }

        public RemoteCommandBatchResult ExecuteBatchRemoteCommands(RemoteCommandBatchInput input)
        {
            return GetData(() => ApiClient.ExecuteBatchRemoteCommands(input));
        }

        public RemoteCommandResult ExecuteRemoteCommand(string commandName, RemoteCommandInput input)
        {
            return GetData(() => ApiClient.ExecuteRemoteCommand(commandName, input));
        }

        public CustomUserPasswordPolicy GetCustomUserPasswordPolicy()
        {
            return GetData<CustomUserPasswordPolicy>(GetCustomUserPasswordPolicyRequest);
        }

        #endregion

        #region Connections

        public ConnectionInfoEntity[] GetConnectionsWithMultiVaultFilter(Guid[] repositoryIDs, MultiVaultSearchItemParameters searchParameters)
        {
            return GetMultipleData(() => ApiClient.GetConnectionsWithMultiVaultFilter(repositoryIDs, searchParameters));
        }

        public ConnectionType[] GetConnectionTypes(Guid[] repositoryIDs)
        {
            return GetMultipleData(() => ApiClient.GetConnectionTypes(repositoryIDs));
        }

        public CredentialEntryDetails GetCredentialEntryDetails(Guid connectionId)
        {
            byte[] data = GetData(() => ApiClient.GetCredentialEntryDetails(connectionId));

            return data != null ? (CredentialEntryDetails)SerializationManager.LoadObjectFromBytes(data, typeof(CredentialEntryDetails)) : null;
        }

        public EntrySummary GetCredentialsTree(Guid repositoryId)
        {
            return GetData(() => ApiClient.GetCredentialTree(repositoryId));
        }

        public string GetPersonalConnectionCacheID()
        {
            var info = ExecuteAction(() => ApiClient.GetPersonnalConnectionCacheID(), ExecuteActionLogMode.LogNoWarningIfNoSuchMethod);

            return info != null ? info.Data : string.Empty;
        }

        public string GetPersonalConnections()
        {
            return GetData(() => ApiClient.GetPersonnalConnections());
        }

        public ConnectionStateInformation[] GetAllConnectionStates()
        {
            return GetMultipleData<ConnectionStateInformation>(GetAllConnectionStatesRequest);
        }

        public ConnectionStateInformationDetail GetCheckOut(Guid connectionID)
        {
            return GetData(() => ApiClient.GetCheckOut(connectionID));
        }

        public ConnectionStateInformationDetail GetLockEdit(Guid connectionID)
        {
            return GetData(() => ApiClient.GetLockEdit(connectionID));
        }

        public BaseResultEntity LockEdit(Guid connectionID)
        {
            return Save(() => ApiClient.LockEdit(connectionID));
        }

        public ConnectionHistoryEntity[] GetHistory(Guid connectionID)
        {
            return GetMultipleData(() => ApiClient.GetHistory(connectionID));
        }

        public string GetHistoryData(Guid connectionID, int historyID)
        {
            return GetData(() => ApiClient.GetHistoryData(connectionID, historyID));
        }

        public ConnectionHistoryEntity[] GetHistoryDeleted()
        {
            return GetMultipleData(() => ApiClient.GetHistoryDeleted());
        }

        public void DeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
        {
            ExecuteAction(() => ApiClient.DeleteHistory(connectionID, historyID, date), ExecuteActionLogMode.None);
        }

        public void EntriesDeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
        {
            ExecuteAction(() => ApiClient.EntriesDeleteHistory(connectionID, historyID, date), ExecuteActionLogMode.None);
        }

        public void TruncateHistory(DateTime date)
        {
            ExecuteAction(() => ApiClient.TruncateHistory(date.ToUniversalTime()), ExecuteActionLogMode.NoLog);
        }

        #endregion

        #region Attachments

        public AttachmentItem[] GetAttachments(string connectionID)
        {
            return GetMultipleData(() => ApiClient.GetAttachments(connectionID));
        }

        public AttachmentItem[] GetPrivateAttachments(string connectionID, PrivateAttachmentType privateAttachmentType)
        {
            return GetMultipleData(() => ApiClient.GetPrivateAttachments(connectionID, privateAttachmentType.ToString()));
        }

        public string GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateAttachmentType)
        {
            return GetData(() => ApiClient.GetEmbeddedAttachment(connectionID, privateAttachmentType.ToString()));
        }

        public byte[] DownloadAttachmentDocument(Guid attachmentID)
        {
            return GetData(() => ApiClient.DownloadAttachmentDocument(attachmentID));
        }

        #endregion

        #region Handbook

        public ConnectionHandbookPage[] GetConnectionHandbookPages(Guid connectionID)
        {
            return GetMultipleData(() => ApiClient.GetConnectionHandbookPages(connectionID));
        }

        public ConnectionHandbookPageHistory[] GetConnectionHandbookPagesHistory(Guid connectionID)
        {
            return GetMultipleData(() => ApiClient.GetConnectionHandbookPagesHistory(connectionID));
        }

        public ConnectionHandbookPage[] GetHandbookPagesWithDataFilter(string filter)
        {
            return GetMultipleData(() => ApiClient.GetHandbookPagesWithDataFilter(filter));
        }

        public ConnectionHandbookPage UpdateConnectionHandbookPage(ConnectionHandbookPage connectionHandbookPage)
        {
            return GetData(() => ApiClient.UpdateConnectionHandbookPage(connectionHandbookPage));
        }

        public BaseResultEntity UpdateConnectionHandbookPageSummaries(ConnectionHandbookPageSummary[] summaries)
        {
            return Save(() => ApiClient.UpdateConnectionHandbookPageSummaries(summaries));
        }

        public bool DeleteConnectionHandbookPage(Guid pageID)
        {
            var result = ExecuteAction(() => ApiClient.DeleteConnectionHandbookPage(pageID), ExecuteActionLogMode.None);

            return result != null && result.Result == SaveResult.Success;
        }

        public bool DeleteConnectionHandbookHistory(string historyID)
        {
            var result = ExecuteAction(() => ApiClient.DeleteConnectionHandbookHistory(historyID), ExecuteActionLogMode.None);

            return result != null && result.Result == SaveResult.Success;
        }

        #endregion

        #region Logs

        public ConnectionLogEntity[] GetAdministrationLogs(LogAdministrationFilter logFilter)
        {
            return GetMultipleData(() => ApiClient.GetAdministrationLogs(logFilter)) ?? new ConnectionLogEntity[0];
        }

        public ConnectionLogEntity[] GetLogEntries(LogFilterEntity logFilter)
        {
            return GetMultipleData(() => ApiClient.GetLogEntries(logFilter)) ?? new ConnectionLogEntity[0];
        }

        public ConnectionLogEntity[] GetOpenedConnectionInfo(Guid connectionID)
        {
            return GetMultipleData(() => ApiClient.GetOpenedConnectionInfo(connectionID));
        }

        public ConnectionLogEntity[] GetOpenedConnections()
        {
            return GetMultipleData(() => ApiClient.GetOpenedConnections());
        }

        public LoginAttemptEntity[] GetLoginAttempt(LoginAttemptFilterEntity filter)
        {
            return GetMultipleData(() => ApiClient.GetLoginAttempt(filter));
        }

        public LogMessageEntity[] GetLogMessages(LogServerFilter filter)
        {
            return GetMultipleData(() => ApiClient.GetLogMessages(filter));
        }

        public string[] GetLogProfilers()
        {
            return GetMultipleData(() => ApiClient.GetLogProfilers());
        }

        public string[] GetMachineNames()
        {
            return GetMultipleData(() => ApiClient.GetMachineNames());
        }

        public string[] GetGroupNames()
        {
            return GetMultipleData(() => ApiClient.GetGroupNames());
        }

        public string[] GetUserNames()
        {
            return GetMultipleData(() => ApiClient.GetLoggedUserNames());
        }

        public string GetConnectionLogsBackup(DeleteConnectionLogFilter filter)
        {
            return GetData(() => ApiClient.GetConnectionLogsBackup(filter));
        }

        public bool DeleteConnectionLogs(DeleteConnectionLogFilter filter)
        {
            return GetData(() => ApiClient.DeleteConnectionLogs(filter));
        }

        public BaseResultEntity UpdateLogEntry(ConnectionLogEntity logEntry)
        {
            return Save(() => ApiClient.UpdateLogEntry(logEntry));
        }

        /// <summary>
        /// Ends the log entry written when the session was opened (its ID is the open's result ID).
        /// </summary>
        public BaseResultEntity UpdateLogEntryEnd(LogConnectionClosedInfo logEntryId, DateTime endDateTime, string closePrompt)
        {
            var logEntry = new UpdateLogEntryEntity
            {
                ID = Guid.Parse(logEntryId.ResultID),
                EndDateTime = endDateTime,
                ClosePrompt = closePrompt,
                CloseMode = (int)logEntryId.CloseMode
            };

            return Save(() => ApiClient.UpdateLogEntryEnd(logEntry));
        }

        #endregion

        #region Security

        public UserEntity GetUser(Guid userId)
        {
            return GetData(() => ApiClient.GetUser(userId));
        }

        public UserEntity[] GetUsers()
        {
            return GetMultipleData(() => ApiClient.GetUsers());
        }

        public UserListItem[] GetUsersList()
        {
            return GetMultipleData(() => ApiClient.GetUsersList());
        }

        public string[] GetUsersLocked()
        {
            return GetMultipleData(() => ApiClient.GetUsersLocked());
        }

        public Guid[] GetUsersWithSubscription()
        {
            return GetMultipleData(() => ApiClient.GetUsersWithSubscription());
        }

        public Guid[] GetUserGroupInfos(Guid userInfoId)
        {
            return GetMultipleData(() => ApiClient.GetUserGroupInfos(userInfoId));
        }

        public UserInfoHistoryEntity[] GetUserInfoHistories(Guid userInfoID)
        {
            return GetMultipleData(() => ApiClient.GetUserInfoHistories(userInfoID));
        }

        public string GetUserInfoHistoryData(int historyID)
        {
            return GetData(() => ApiClient.GetUserInfoHistoryData(historyID));
        }

        public UserRoamingSettingModel GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
        {
            return GetData(() => ApiClient.GetUserRoamingSettings(settingType, cacheId));
        }

        public SubscriptionEntity[] GetSubscriptions(Guid userId)
        {
            return GetMultipleData(() => ApiClient.GetSubscriptions(userId));
        }

        public GroupInfoEntity[] GetGroupInfos()
        {
            return GetMultipleData(() => ApiClient.GetGroupInfos());
        }

        public GroupInfoEntity[] GetGroupInfosByUserInfoId(Guid userInfoId)
        {
            return GetMultipleData(() => ApiClient.GetGroupInfos(userInfoId));
        }

        public GroupInfoHistoryEntity[] GetGroupInfoHistories(Guid groupInfoID)
        {
            return GetMultipleData(() => ApiClient.GetGroupInfoHistories(groupInfoID));
        }

        public string GetGroupInfoHistoryData(int historyID)
        {
            return GetData(() => ApiClient.GetGroupInfoHistoryData(historyID));
        }

        public SecurityGroupAssignment[] GetSecurityGroupAssignments(Guid securityGroupId)
        {
            return GetMultipleData(() => ApiClient.GetSecurityGroupAssignments(securityGroupId));
        }

        public RepositoryEntity[] GetRepositories()
        {
            return GetMultipleData(() => ApiClient.GetRepositories());
        }

        public RepositoryEntity GetRepository(Guid repositoryID)
        {
            return GetData(() => ApiClient.GetRepository(repositoryID));
        }

        public string GetRepositoryName(Guid repositoryID)
        {
            return GetData(() => ApiClient.GetRepositoryName(repositoryID));
        }

        public RepositoryAssignmentEntity[] GetRepositoryRoles(Guid repositoryId)
        {
            return GetMultipleData(() => ApiClient.GetRepositoryRoles(repositoryId));
        }

        public RepositoryAssignmentEntity[] GetRepositoryUsers(Guid repositoryId)
        {
            return GetMultipleData(() => ApiClient.GetRepositoryUsers(repositoryId));
        }

        public bool IsRepositoryEmpty(Guid repositoryID)
        {
            return GetData(() => ApiClient.IsRepositoryEmpty(repositoryID));
        }

        public RoleEntity[] GetRoles()
        {
            return GetMultipleData(() => ApiClient.GetRoles());
        }

        public RoleAssignment[] GetRoleAssignments(Guid roleId)
        {
            return GetMultipleData(() => ApiClient.GetRoleAssignments(roleId));
        }

        public ServerUserType[] SupportedServerUserTypes()
        {
            return GetMultipleData(() => ApiClient.SupportedServerUserTypes());
        }

        public BaseResultEntity SaveUser(UserEntity user, SaveUserElement saveElement)
        {
            return Save(() => ApiClient.SaveUser(user, saveElement));
        }

        public BaseResultEntity UpdateUserName(UserEntity user)
        {
            return Save(() => ApiClient.UpdateUserName(user));
        }

        public BaseResultEntity UnlockUsers(string[] users)
        {
            return Save(() => ApiClient.UnlockUsers(users));
        }

        public BaseResultEntity SaveUserSettings(string xml)
        {
            return Save(() => ApiClient.SaveUserSettings(xml));
        }

        public BaseResultEntity SaveUserRoamingSetting(UserRoamingSettingModel roamingSetting)
        {
            return Save(() => ApiClient.SaveUserRoamingSetting(roamingSetting));
        }

        public SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
        {
            if (subscriptions == null || subscriptions.Length == 0)
            {
                return new SaveInfoItem[0];
            }

            return GetMultipleData(() => ApiClient.SaveSubscriptions(subscriptions));
        }

        public BaseResultEntity SaveSecurityGroupsAssignments(Guid securityGroupId, SecurityGroupAssignment[] assigments)
        {
            return Save(() => ApiClient.SaveSecurityGroupAssignments(securityGroupId, assigments));
        }

        public BaseResultEntity DeleteUserInfo(Guid id)
        {
            return Save(() => ApiClient.DeleteUserInfo(id));
        }

        public BaseResultEntity DeleteUserInfoHistory(int historyID)
        {
            return Save(() => ApiClient.DeleteUserInfoHistory(historyID));
        }

        public BaseResultEntity DeleteGroupInfo(Guid securityGroupId)
        {
            return Save(() => ApiClient.DeleteGroupInfo(securityGroupId));
        }

        public BaseResultEntity DeleteGroupInfoHistory(int historyID)
        {
            return Save(() => ApiClient.DeleteGroupInfoHistory(historyID));
        }

        public BaseResultEntity DeleteRepository(Guid repositoryId, Guid? newRepositoryID)
        {
            return Save(() => ApiClient.DeleteRepository(repositoryId, newRepositoryID));
        }

        public BaseResultEntity DeleteRoleInfo(Guid id)
        {
            return Save(() => ApiClient.DeleteRoleInfo(id));
        }

        #endregion

        #region Todo

        public TodoEntity[] GetTodoData(RDMSTodoFilter todoFilter)
        {
            return GetMultipleData(() => ApiClient.GetTodoData(todoFilter));
        }

        public BaseResultEntity SaveTodo(TodoEntity todo)
        {
            return Save(() => ApiClient.SaveTodo(todo));
        }

        #endregion

        #region PAM

        public BrokeringTreeItem GetPamBrokeringTree()
        {
            return ExecuteAction(() => ApiClient.GetPamBrokeringTree(), ExecuteActionLogMode.LogNoWarningIfNoSuchMethod)?.Data;
        }

        public PamCredentialForBrokering GetPamCredentialsForBrokeringById(string credentialPAMID)
        {
            return ExecuteAction(() => ApiClient.GetPamCredentialsForBrokeringById(Guid.Parse(credentialPAMID)), ExecuteActionLogMode.LogNoWarningIfNoSuchMethod)?.Data;
        }

        public EntryNextAction GetPamNextAction(Guid connectionID)
        {
            return ExecuteAction(() => ApiClient.GetPamNextAction(connectionID), ExecuteActionLogMode.LogNoWarningIfNoSuchMethod)?.Data;
        }

        public System.Security.SecureString GetPamPassword(string credentialPAMID)
        {
            return ExecuteAction(() => ApiClient.GetPamPassword(Guid.Parse(credentialPAMID)), ExecuteActionLogMode.LogNoWarningIfNoSuchMethod)?.Data;
        }

        #endregion

        #region Calls

        private sealed class AddLogEntryCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public ConnectionLogEntity LogEntry { get; set; }

            public SaveInfoEntity Invoke()
            {
                return Owner.ApiClient.AddLogEntry(LogEntry);
            }
        }

        private sealed class AddUserCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public UserEntity User { get; set; }

            public string Password { get; set; }

            public BaseResultEntity Invoke()
            {
                return Owner.ApiClient.AddUser(User, Password);
            }
        }

        /// <summary>
        /// Changes an expired password before the login completes, so on the web client as it is.
        /// </summary>
        private sealed class ChangePasswordByIdCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public Guid ChangePasswordID { get; set; }

            public string NewPassword { get; set; }

            public SaveInfoEntity Invoke()
            {
                return Owner.webClient.ChangePassword(ChangePasswordID, NewPassword);
            }
        }

        private sealed class ChangePasswordCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public string OldPassword { get; set; }

            public string NewPassword { get; set; }

            public SaveInfoEntity Invoke()
            {
                return Owner.ApiClient.ChangePassword(OldPassword, NewPassword);
            }
        }

        private sealed class CheckInCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public Guid ConnectionID { get; set; }

            public SaveInfoEntity Invoke()
            {
                return Owner.ApiClient.CheckIn(ConnectionID);
            }
        }

        private sealed class CheckOutCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public Guid ConnectionID { get; set; }

            public string Comment { get; set; }

            public DateTime? ExpirationDate { get; set; }

            public SaveInfoEntity Invoke()
            {
                return Owner.ApiClient.CheckOut(ConnectionID, Comment, ExpirationDate);
            }
        }

        private sealed class CheckoutPamCredentialCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public PamCheckout Checkout { get; set; }

            public InfoDataEntity<PamCheckout> Invoke()
            {
                return Owner.ApiClient.CheckoutPamCredential(Checkout);
            }
        }

        private sealed class CreateConnectionHandbookPageCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public ConnectionHandbookPage ConnectionHandbookPage { get; set; }

            public InfoDataEntity<ConnectionHandbookPage> Invoke()
            {
                return Owner.ApiClient.CreateConnectionHandbookPage(ConnectionHandbookPage);
            }
        }

        private sealed class CreatePasswordTemplateCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public PasswordConfiguration PasswordConfiguration { get; set; }

            public InfoDataEntity<string> Invoke()
            {
                return Owner.ApiClient.CreatePasswordConfiguration(PasswordConfiguration);
            }
        }

        private sealed class DeleteAttachmentCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public AttachmentItem Attachment { get; set; }

            public DeleteInfoEntity Invoke()
            {
                return Owner.ApiClient.DeleteAttachment(Attachment);
            }
        }

        private sealed class DeleteConnectionCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public Connection Connection { get; set; }

            public DeleteInfoEntity Invoke()
            {
                return Owner.ApiClient.DeleteConnection(Connection.ID.ToString());
            }
        }

        private sealed class DownloadRecordingCall
        {
            public RDMSWebApiClient Owner { get; set; }

            public Guid RecordingId { get; set; }

            public InfoDataEntity<byte[]> Invoke()
            {
                return Owner.ApiClient.DownloadRecording(RecordingId);
            }
        }

        #endregion
    }
}
