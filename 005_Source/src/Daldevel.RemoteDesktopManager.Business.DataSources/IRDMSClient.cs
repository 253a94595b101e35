using System;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models.DPS;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Business.Twilio.Model;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.Models;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Client of an RDM Server, as the RDM Server data source and its sub data sources use it (implemented by RDMSWebApiClient).
    /// </summary>
    public interface IRDMSClient
    {
        /// <summary>Set when the user cancelled a prompt of the client (login, two factor).</summary>
        bool UserCanceled { get; set; }

        BaseResultEntity AddLogEntry(ConnectionLogEntity logEntry);

        BaseResultEntity AddUser(UserEntity user, string password);

        void BackupNow();

        BaseResultEntity ChangePassword(Guid changePasswordID, string newPassword);

        BaseResultEntity ChangePassword(string oldPassword, string newPassword);

        BaseResultEntity CheckIn(Guid connectionID);

        BaseResultEntity CheckOut(Guid connectionID, string comment, DateTime? expirationDate);

        ConnectionHandbookPage CreateConnectionHandbookPage(ConnectionHandbookPage connectionHandbookPage);

        BaseResultEntity DeleteAttachment(AttachmentItem attachment);

        bool DeleteConnection(Connection connection);

        bool DeleteConnectionHandbookHistory(string historyID);

        bool DeleteConnectionHandbookPage(Guid pageID);

        bool DeleteConnectionLogs(DeleteConnectionLogFilter filter);

        bool DeleteDataSourceSettingHistory(int historyId);

        BaseResultEntity DeleteGroupInfo(Guid securityGroupId);

        BaseResultEntity DeleteGroupInfoHistory(int historyID);

        void DeleteHistory(Guid? connectionID, int? historyID, DateTime? date);

        BaseResultEntity DeleteRepository(Guid repositoryId, Guid? newRepositoryID);

        BaseResultEntity DeleteRoleInfo(Guid id);

        BaseResultEntity DeleteUserInfo(Guid id);

        BaseResultEntity DeleteUserInfoHistory(int historyID);

        byte[] DownloadAttachmentDocument(Guid attachmentID);

        void EntriesDeleteHistory(Guid? connectionID, int? historyID, DateTime? date);

        RemoteCommandBatchResult ExecuteBatchRemoteCommands(RemoteCommandBatchInput input);

        RemoteCommandResult ExecuteRemoteCommand(string commandName, RemoteCommandInput input);

        ConnectionLogEntity[] GetAdministrationLogs(LogAdministrationFilter logFilter);

        ConnectionStateInformation[] GetAllConnectionStates();

        AttachmentItem[] GetAttachments(string connectionID);

        BackupJobEntity GetBackupJob();

        ConnectionStateInformationDetail GetCheckOut(Guid connectionID);

        CacheValues GetConnectionCacheIDAndVersion(Guid dataSourceID);

        ConnectionHandbookPage[] GetConnectionHandbookPages(Guid connectionID);

        ConnectionHandbookPageHistory[] GetConnectionHandbookPagesHistory(Guid connectionID);

        ConnectionLastUsageEntity[] GetConnectionLastUsageLog();

        string GetConnectionLogsBackup(DeleteConnectionLogFilter filter);

        string GetConnectionOverridesHash();

        ConnectionType[] GetConnectionTypes(Guid[] repositoryIDs);

        ConnectionInfoEntity[] GetConnectionsWithMultiVaultFilter(Guid[] repositoryIDs, MultiVaultSearchItemParameters searchParameters);

        CredentialEntryDetails GetCredentialEntryDetails(Guid connectionId);

        EntrySummary GetCredentialsTree(Guid repositoryId);

        UserEntity GetCurrentUser(string password);

        CustomUserPasswordPolicy GetCustomUserPasswordPolicy();

        DataSourceSettingsEntity GetData(string proxyConnectionCacheID, byte[] version, string repositoryID);

        DataSourceInfoEntity GetDataSourceInfo();

        DataSourcePermissionModel GetDataSourcePermissions();

        DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories();

        string GetDataSourceSettingHistoryData(int historyData);

        BackupLogEntity[] GetDatabaseBackupLogs(string backupLogId);

        DuoSettingsEntity GetDuoSettings();

        DataSourceSettings GetEditDataSourceSettings();

        string GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateAttachmentType);

        bool GetForcePublicIPValidation();

        GroupInfoHistoryEntity[] GetGroupInfoHistories(Guid groupInfoID);

        string GetGroupInfoHistoryData(int historyID);

        GroupInfoEntity[] GetGroupInfos();

        GroupInfoEntity[] GetGroupInfosByUserInfoId(Guid userInfoId);

        string[] GetGroupNames();

        ConnectionHandbookPage[] GetHandbookPagesWithDataFilter(string filter);

        ConnectionHistoryEntity[] GetHistory(Guid connectionID);

        string GetHistoryData(Guid connectionID, int historyID);

        ConnectionHistoryEntity[] GetHistoryDeleted();

        ConnectionStateInformationDetail GetLockEdit(Guid connectionID);

        ConnectionLogEntity[] GetLogEntries(LogFilterEntity logFilter);

        LogMessageEntity[] GetLogMessages(LogServerFilter filter);

        string[] GetLogProfilers();

        LoginAttemptEntity[] GetLoginAttempt(LoginAttemptFilterEntity filter);

        string[] GetMachineNames();

        byte[] GetMaxSessionVersion(Guid dataSourceID);

        ConnectionLogEntity[] GetOpenedConnectionInfo(Guid connectionID);

        ConnectionLogEntity[] GetOpenedConnections();

        string GetPersonalConnectionCacheID();

        string GetPersonalConnections();

        AttachmentItem[] GetPrivateAttachments(string connectionID, PrivateAttachmentType privateAttachmentType);

        RepositoryEntity[] GetRepositories();

        RepositoryEntity GetRepository(Guid repositoryID);

        string GetRepositoryName(Guid repositoryID);

        RepositoryAssignmentEntity[] GetRepositoryRoles(Guid repositoryId);

        RepositoryAssignmentEntity[] GetRepositoryUsers(Guid repositoryId);

        RoleAssignment[] GetRoleAssignments(Guid roleId);

        RoleEntity[] GetRoles();

        SecurityGroupAssignment[] GetSecurityGroupAssignments(Guid securityGroupId);

        WebServerInfo GetServerInformation();

        DateTime? GetServerTime();

        byte[][] GetServerVersions();

        SubscriptionEntity[] GetSubscriptions(Guid userId);

        TodoEntity[] GetTodoData(RDMSTodoFilter todoFilter);

        int GetTwoFactorEmailInterval();

        TwoFactorInfo GetTwoFactorInfo(string userSecurityEntityID);

        UserEntity GetUser(Guid userId);

        Guid[] GetUserGroupInfos(Guid userInfoId);

        UserInfoHistoryEntity[] GetUserInfoHistories(Guid userInfoID);

        string GetUserInfoHistoryData(int historyID);

        string[] GetUserNames();

        UserRoamingSettingModel GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId);

        UserEntity[] GetUsers();

        UserListItem[] GetUsersList();

        string[] GetUsersLocked();

        Guid[] GetUsersWithSubscription();

        bool IsRepositoryEmpty(Guid repositoryID);

        BaseResultEntity LockEdit(Guid connectionID);

        void LogOff();

        RDMSLoginInfo Login(string userName, LoginParameters parameters);

        BaseResultEntity MarkAsClosed(Guid connectionID);

        BaseResultEntity MarkAsClosedRunnings(Guid connectionID);

        void PrepareLogin();

        BaseResultEntity ReleaseLockEdit(Guid connectionID);

        bool ResetPassword(UserEntity user, string newPassword);

        void ResetServerCache(ServerCacheElement cacheElement);

        void ResetWebClient();

        BaseResultEntity SaveAttachment(AttachmentItem attachment);

        BaseResultEntity SaveBackupJob(BackupJobEntity backupJob);

        BaseResultEntity SaveConnection(ConnectionInfoEntity connection);

        BaseResultEntity SaveConnectionOverride(ConnectionOverrideInfoEntity connectionOverride);

        BaseResultEntity SaveConnections(ConnectionInfoEntity[] connectionInfos);

        BaseResultEntity SaveDataSourceSettings(DataSourceSettingsEntity dataSourceSettings);

        BaseResultEntity SaveGroupInfo(string originalName, GroupInfoEntity groupInfo);

        BaseResultEntity SaveLicenseUsers(LicenseAssignmentEntity[] licenseAssigment);

        BaseResultEntity SaveLicenses(DataSourceLicense[] licenses);

        BaseResultEntity SavePermissions(DataSourcePermissionModel model);

        void SavePersonalConnections(string content);

        BaseResultEntity SaveRepository(RepositoryEntity repository);

        BaseResultEntity SaveRepositoryRoles(Guid repositoryId, RepositoryAssignmentEntity[] rolesAssigment);

        BaseResultEntity SaveRepositoryUsers(Guid repositoryId, RepositoryAssignmentEntity[] usersAssigment);

        BaseResultEntity SaveRole(RoleEntity role, SaveRoleElement saveElement);

        BaseResultEntity SaveRoleAssignments(Guid roleId, RoleAssignment[] assignments);

        BaseResultEntity SaveSecurityGroupsAssignments(Guid securityGroupId, SecurityGroupAssignment[] assigments);

        SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions);

        BaseResultEntity SaveTodo(TodoEntity todo);

        BaseResultEntity SaveTwoFactorInfo(TwoFactorInfo twoFactorInfo);

        BaseResultEntity SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo);

        BaseResultEntity SaveUser(UserEntity user, SaveUserElement saveElement);

        BaseResultEntity SaveUserRoamingSetting(UserRoamingSettingModel roamingSetting);

        BaseResultEntity SaveUserSettings(string xml);

        BaseResultEntity SendValidationCodeEmail();

        BaseResultEntity SendValidationCodeEmail(string receipient, string secretKey);

        Message SendValidationCodeSms();

        void SetResetTwoFactor(string userID, bool resetTwoFactor);

        ServerUserType[] SupportedServerUserTypes();

        bool TouchProxy();

        void TruncateHistory(DateTime date);

        BaseResultEntity UnlockUsers(string[] users);

        ConnectionHandbookPage UpdateConnectionHandbookPage(ConnectionHandbookPage connectionHandbookPage);

        BaseResultEntity UpdateConnectionHandbookPageSummaries(ConnectionHandbookPageSummary[] summaries);

        BaseResultEntity UpdateLogEntry(ConnectionLogEntity logEntry);

        BaseResultEntity UpdateLogEntryEnd(LogConnectionClosedInfo logEntryId, DateTime endDateTime, string closePrompt);

        BaseResultEntity UpdateUserName(UserEntity user);

        BaseResultEntity UploadAttachmentDocument(Guid attachmentID, byte[] data);

        bool ValidateToken();
    }
}
