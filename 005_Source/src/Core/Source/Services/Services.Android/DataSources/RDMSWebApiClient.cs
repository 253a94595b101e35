using System;
using System.Diagnostics;
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.RemoteDesktopManager.Business.DataOptions;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Documents;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models;
using Daldevel.RemoteDesktopManager.Business.Models.DPS;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.Server.ApiWrapper;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.ApiWrapper.Models.Dto;
using Daldevel.Server.ApiWrapper.Models.Pam.Dto;
using Daldevel.Server.Pam.Dto;
using Daldevel.Web.UniversalConnector;
using RestSharp;
using SharedManagers.Helpers;
using Debug = System.Diagnostics.Debug;
#if __IOS__ || __ANDROID__|| __WINDOWS__ || UNIVERSAL_CONNECTOR
using Resources;
#elif __MACOS__ || __MAC__
using MacResources;
#endif

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public sealed partial class RDMSWebApiClient : IRDMSClient
    {
        public InfoDataEntity<byte[]> DownloadRecording(Guid sessionID) =>
            this.V(() => v_.DownloadRecording(sessionID));

        public SaveInfoEntity AddLogEntry(ConnectionLogEntity logEntry) =>
            this.V(() => v_.AddLogEntry(logEntry));

        public BaseResultEntity AddUser(UserEntity user, string password) =>
            this.V(() => v_.AddUser(user, password));

        public SaveInfoEntity ChangePassword(Guid id, string password) =>
            this.V(() => v_.ChangePassword(id, password));

        public SaveInfoEntity ChangePassword(string credentialsGuid, string password) =>
            this.V(() => v_.ChangePassword(credentialsGuid, password));

        public SaveInfoEntity CheckIn(Guid entryId) =>
            this.V(() => v_.CheckIn(entryId));

        public SaveInfoEntity CheckOut(Guid id, string comment, DateTime? checkoutUntil) =>
            this.V(() => v_.CheckOut(id, comment, checkoutUntil));

        public InfoDataEntity<PamCheckout> CheckoutPamCredential(PamCheckout checkout) =>
            this.V(() => v_.CheckoutPamCredential(checkout));

        public InfoDataEntity<ConnectionHandbookPage> CreateConnectionHandbookPage(ConnectionHandbookPage page) =>
            this.V(() => v_.CreateConnectionHandbookPage(page));

        public InfoDataEntity<string> CreatePasswordConfiguration(PasswordConfiguration configuration) =>
            this.V(() => v_.CreatePasswordConfiguration(configuration));

        public DeleteInfoEntity DeleteAttachment(AttachmentItem attachment) =>
            this.V(() => v_.DeleteAttachment(attachment));

        public DeleteInfoEntity DeleteConnection(Connection connection) =>
            this.V(() => v_.DeleteConnection(connection.ID.ToString()));

        public DeleteInfoEntity DeleteConnectionHandbookHistory(string historyBatchId) =>
            this.V(() => v_.DeleteConnectionHandbookHistory(historyBatchId));

        public DeleteInfoEntity DeleteConnectionHandbookPage(Guid id) =>
            this.V(() => v_.DeleteConnectionHandbookPage(id));

        public InfoDataEntity<bool> DeleteConnectionLogs(DeleteConnectionLogFilter filter) =>
            this.V(() => v_.DeleteConnectionLogs(filter));

        public DeleteInfoEntity DeleteDataSourceSettingHistory(int settingsId) =>
            this.V(() => v_.DeleteDataSourceSettingHistory(settingsId));

        public BaseResultEntity DeleteGroupInfo(Guid id) =>
            this.V(() => v_.DeleteGroupInfo(id));

        public BaseResultEntity DeleteGroupInfoHistory(int id) =>
            this.V(() => v_.DeleteGroupInfoHistory(id));

        public SaveInfoEntity DeleteHistory(Guid? entryId, int? entryHistoryId, DateTime? deleteOlderThan) =>
            this.V(() => v_.DeleteHistory(entryId, entryHistoryId, deleteOlderThan));

        public DeleteInfoEntity DeletePasswordConfiguration(PasswordConfiguration configuration) =>
            this.V(() => v_.DeletePasswordConfiguration(configuration));

        public BaseResultEntity DeleteRepository(Guid repoId, Guid? newRepoId) =>
            this.V(() => v_.DeleteRepository(repoId, newRepoId));

        public BaseResultEntity DeleteRoleInfo(Guid id) =>
            this.V(() => v_.DeleteRoleInfo(id));

        public BaseResultEntity DeleteUserInfo(Guid id) =>
            this.V(() => v_.DeleteUserInfo(id));

        public BaseResultEntity DeleteUserInfoHistory(int id) =>
            this.V(() => v_.DeleteUserInfoHistory(id));

        public BaseResultEntity DeleteUserRoamingSetting(Guid id) =>
            this.V(() => v_.DeleteUserRoamingSetting(id));

        public InfoDataEntity<byte[]> DownloadAttachmentDocument(Guid id) =>
            this.V(() => v_.DownloadAttachmentDocument(id));

        public SaveInfoEntity EntriesDeleteHistory(Guid? entryId, int? entryHistoryId, DateTime? deleteOlderThan) =>
            this.V(() => v_.EntriesDeleteHistory(entryId, entryHistoryId, deleteOlderThan));

        public InfoDataEntity<RemoteCommandBatchResult> ExecuteBatchRemoteCommands(RemoteCommandBatchInput input) =>
            this.V(() => v_.ExecuteBatchRemoteCommands(input));

        public InfoDataEntity<RemoteCommandResult> ExecuteRemoteCommand(string name, RemoteCommandInput input) =>
            this.V(() => v_.ExecuteRemoteCommand(name, input));

        public InfoDataEntity<bool> GetForcePublicIPValidation() =>
            this.V(() => u_.GetForcePublicIPValidation());

        public InfoMultipleDataEntity<ConnectionLogEntity> GetAdministrationLogs(LogAdministrationFilter filter) =>
            this.V(() => v_.GetAdministrationLogs(filter));

        public InfoMultipleDataEntity<AttachmentItem> GetAttachments(string cacheId) =>
            this.V(() => v_.GetAttachments(cacheId));

        public InfoDataEntity<ConnectionStateInformationDetail> GetCheckOut(Guid id) =>
            this.V(() => v_.GetCheckOut(id));

        public InfoDataEntity<CacheValues> GetConnectionCacheIDAndVersion(Guid connectionId) =>
            this.V(() => v_.GetConnectionCacheIDAndVersion(connectionId.ToString()));

        public InfoDataEntity<ConnectionHandbookPage> GetConnectionHandbookPage(Guid id, Guid versionId) =>
            this.V(() => v_.GetConnectionHandbookPage(id, versionId));

        public InfoMultipleDataEntity<ConnectionHandbookPage> GetConnectionHandbookPages(Guid id) =>
            this.V(() => v_.GetConnectionHandbookPages(id));

        public InfoMultipleDataEntity<ConnectionHandbookPageHistory> GetConnectionHandbookPagesHistory(Guid id) =>
            this.V(() => v_.GetConnectionHandbookPagesHistory(id));

        public InfoMultipleDataEntity<ConnectionHandbookPageSummary> GetConnectionHandbookPagesSummary(Guid id) =>
            this.V(() => v_.GetConnectionHandbookPagesSummary(id));

        public InfoDataEntity<string> GetConnectionLogsBackup(DeleteConnectionLogFilter filter) =>
            this.V(() => v_.GetConnectionLogsBackup(filter));

        public InfoMultipleDataEntity<ConnectionInfoEntity> GetConnectionsWithMultiVaultFilter(Guid[] vaultIds, MultiVaultSearchItemParameters parameters) =>
            this.V(() => v_.GetConnectionsWithMultiVaultFilter(vaultIds, parameters));

        public InfoMultipleDataEntity<ConnectionType> GetConnectionTypes(Guid[] vaultIds) =>
            this.V(() => v_.GetConnectionTypes(vaultIds));

        public InfoDataEntity<byte[]> GetCredentialEntryDetails(Guid entryId) =>
            this.V(() => v_.GetCredentialEntryDetails(entryId));

        public InfoDataEntity<EntrySummary> GetCredentialTree(Guid vaultId) =>
            this.V(() => v_.GetCredentialTree(vaultId));

        public InfoDataEntity<UserEntity> GetCurrentUser(LoginParameters loginParameters) =>
            this.V(() => v_.GetCurrentUser(loginParameters));

        public InfoDataEntity<DataSourceSettingsEntity> GetData(DataOptionsEntity data) =>
            this.V(() => v_?.GetData(data));

        public InfoMultipleDataEntity<BackupLogEntity> GetDatabaseBackupLogs(string dsId) =>
            this.V(() => v_.GetDatabaseBackupLogs(dsId));

        public InfoDataEntity<string> GetDataSourceSettingHistoryData(int dataSourceSettingHistoryId) =>
            this.V(() => v_.GetDataSourceSettingHistoryData(dataSourceSettingHistoryId));

        public InfoMultipleDataEntity<DuoDevice> GetDuoDevices(string userId) =>
            this.V(() =>
                this.g(() => u_.GetDuoDevices(userId)));

        public InfoMultipleDataEntity<DuoDevice> GetDuoDevicesFromBody(string body) =>
            this.V(() =>
                this.g(() => this.u_.GetDuoDevicesFromBody(body)));

        public InfoMultipleDataEntity<DuoDevice> GetDuoLoginDevices(string userId) =>
            this.V(() => v_.GetDuoLoginDevices(userId));

        public InfoMultipleDataEntity<GroupInfoEntity> GetGroupInfos() =>
            this.V(() => v_.GetGroupInfos());

        public InfoMultipleDataEntity<string> GetGroupNames() =>
            this.V(() => v_.GetGroupNames());

        public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistoryDeleted() =>
            this.V(() => v_.GetHistoryDeleted());

        public InfoDataEntity<string> GetKeyValue(string keyName) =>
            this.V(() => v_.GetKeyValue(keyName));

        public InfoMultipleDataEntity<string> GetLoggedUserNames() =>
            this.V(() => v_.GetLoggedUserNames());

        public InfoMultipleDataEntity<string> GetLogProfilers() =>
            this.V(() => v_.GetLogProfilers());

        public InfoMultipleDataEntity<string> GetMachineNames() =>
            this.V(() => v_.GetMachineNames());

        public InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedConnections() =>
            this.V(() => v_.GetOpenedConnections());

        public InfoDataEntity<BrokeringTreeItem> GetPamBrokeringTree() =>
            this.V(() => v_.GetPamBrokeringTree());

        public InfoDataEntity<string> GetPersonnalConnectionCacheID() =>
            this.V(() => v_.GetPersonnalConnectionCacheID());

        public InfoDataEntity<string> GetPersonnalConnections() =>
            this.V(() => v_.GetPersonnalConnections());

        public InfoMultipleDataEntity<RepositoryEntity> GetRepositories() =>
            this.V(() => v_.GetRepositories());

        public InfoMultipleDataEntity<RoleEntity> GetRoles() =>
            this.V(() => v_.GetRoles());

        public InfoDataEntity<ServerDiagnostic> GetServerDiagnostic() =>
            this.g(() => v_.GetServerDiagnostic());

        public InfoDataEntity<WebServerInfo> GetServerInformation() =>
            this.V(() => u_.GetServerInformation());

        public InfoMultipleDataEntity<byte[]> GetServerVersions() =>
            this.V(() => v_.GetServerVersions());

        public InfoMultipleDataEntity<RemoteCommandDefinition> GetRemoteCommandDefinitions() =>
            this.V(() => v_.GetRemoteCommandDefinitions());

        public InfoDataEntity<int> GetTwoFactorEmailInterval() =>
            this.V(() => u_.GetTwoFactorEmailInterval());

        public InfoMultipleDataEntity<TwoFactorAuthenticationType> GetTwoFactorSupportedType() =>
            this.V(() => u_.GetTwoFactorSupportedType());

        public InfoMultipleDataEntity<string> GetUserNames() =>
            this.V(() => v_.GetUserNames());

        public InfoMultipleDataEntity<UserEntity> GetUsers() =>
            this.V(() => v_.GetUsers());

        public InfoMultipleDataEntity<UserListItem> GetUsersList() =>
            this.V(() => v_.GetUsersList());

        public InfoMultipleDataEntity<string> GetUsersLocked() =>
            this.V(() => v_.GetUsersLocked());

        public InfoMultipleDataEntity<Guid> GetUsersWithSubscription() =>
            this.V(() => v_.GetUsersWithSubscription());

        public InfoMultipleDataEntity<UserInfoTemplate> GetUserTemplates() =>
            this.V(() => v_.GetUserTemplates());

        public InfoDataEntity<bool> KeepAlive() =>
            this.V<InfoDataEntity<bool>>(() =>
            {
                v_.KeepAlive();
                return null;
            });

        public BaseResultEntity SendValidationCodeEmail() =>
            this.V(() => this.g(() => u_.SendValidationCodeEmail()));

        public InfoDataEntity<Daldevel.RemoteDesktopManager.Business.Twilio.Model.Message> SendValidationCodeSms() =>
            this.V(() => this.g(() => u_.SendValidationCodeSms()));

        public InfoMultipleDataEntity<ServerUserType> SupportedServerUserTypes() =>
            this.V(() => v_.SupportedServerUserTypes());

        public InfoDataEntity<bool> ValidateToken() =>
            this.V(() => v_.ValidateToken());
    }
}
