/*
 * Forwards read requests for handbook pages, history, logs, PAM brokering data, personal
 * connections, repositories and roles to the server by posting to a controller URI through
 * DataSource.Post. Every method builds a lambda whose parameter x goes in as the last argument of
 * Post, after any request arguments, and hands that lambda to GetMultiData, GetData or
 * ExecuteAction. Array results come from GetMultiData and single values from GetData. Results
 * wrapped in InfoDataEntity come from ExecuteAction and are unwrapped here. The only state these
 * methods share is DataSource.
 */
using System;
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Core.Utils.Extensions;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.Cloud.ApiWrapper.Models;
using Daldevel.RemoteDesktopManager.Business.DataEntities;
using Daldevel.RemoteDesktopManager.Business.WebServices;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Business.WebServices.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Server.ApiWrapper.Models.Pam.Dto;
using Daldevel.Server.Pam.Dto;
using Daldevel.Server.EntryNextAction;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public sealed partial class RDMSWebApiClient : IRDMSClient
    {
        /// <summary>
        /// Posts the same filter to one of two endpoints, chosen by what the connected server
        /// reports it supports.
        /// </summary>
        public ConnectionHandbookPage[] GetHandbookPagesWithDataFilter(string filter)
        {
            // When SupportsSearchHandbookPagesAPI is true the search endpoint is used; otherwise
            // the request falls back to the filter-pages endpoint, so older servers still answer.
            return DataSource.ServerInfo.SupportsSearchHandbookPagesAPI
                ? GetMultiData<ConnectionHandbookPage>(x => DataSource.Post(VaultApiController.GetSearchHandbookPagesUri, filter, x))
                : GetMultiData<ConnectionHandbookPage>(x => DataSource.Post(VaultApiController.GetHandbookFromFilterPagesUri, filter, x));
        }

        public ConnectionHistoryEntity[] GetHistory(Guid connectionID)
        {
            return GetMultiData<ConnectionHistoryEntity>(x => DataSource.Post(ConnectionApiController.GetHistoryUri, connectionID, x));
        }

        /// <summary>
        /// Both the connection ID and the history ID are posted, in that order, to identify a
        /// single history record.
        /// </summary>
        public string GetHistoryData(Guid connectionID, int historyID)
        {
            return GetData<string>(x => DataSource.Post(ConnectionApiController.GetHistoryDataUri, connectionID, historyID, x));
        }

        /// <summary>
        /// Takes no request arguments, so only the lambda parameter is posted.
        /// </summary>
        public ConnectionHistoryEntity[] GetHistoryDeleted()
        {
            return GetMultiData<ConnectionHistoryEntity>(x => DataSource.Post(ConnectionApiController.GetHistoryDeletedUri, x));
        }

        public ConnectionStateInformationDetail GetLockEdit(Guid connectionID)
        {
            return GetData<ConnectionStateInformationDetail>(x => DataSource.Post(ConnectionApiController.GetLockEditUri, connectionID, x));
        }

        /// <summary>
        /// Unlike the other array getters here, this one never hands a null array back to its
        /// caller.
        /// </summary>
        public ConnectionLogEntity[] GetLogEntries(LogFilterEntity logFilter)
        {
            var arrayLogEntries = GetMultiData<ConnectionLogEntity>(x => DataSource.Post(LoggingApiController.GetLogEntriesUri, logFilter, x));

            // A null result from GetMultiData becomes an empty array, so callers can enumerate the
            // entries without a null check.
            if (arrayLogEntries == null)
            {
                arrayLogEntries = ArrayExtension.Empty<ConnectionLogEntity>();
            }

            return arrayLogEntries;
        }

        public string[] GetLoggedUserNames()
        {
            return GetMultiData<string>(x => DataSource.Post(LoggingApiController.GetLoggedUserNamesUri, x));
        }

        public LoginAttemptEntity[] GetLoginAttempt(LoginAttemptFilterEntity filter)
        {
            return GetMultiData<LoginAttemptEntity>(x => DataSource.Post(ConnectionApiController.GetLoginAttemptsUri, filter, x));
        }

        public LogMessageEntity[] GetLogMessages(LogServerFilter filter)
        {
            return GetMultiData<LogMessageEntity>(x => DataSource.Post(ConnectionApiController.GetLogMessagesUri, filter, x));
        }

        public string[] GetLogProfilers()
        {
            return GetMultiData<string>(x => DataSource.Post(LoggingApiController.GetLogProfilersUri, x));
        }

        public string[] GetMachineNames()
        {
            return GetMultiData<string>(x => DataSource.Post(LoggingApiController.GetLoggedComputerNamesUri, x));
        }

        /// <summary>
        /// The session version is returned as raw bytes exactly as GetData yields them; nothing
        /// here interprets them.
        /// </summary>
        public byte[] GetMaxSessionVersion(Guid dataSourceID)
        {
            return GetData<byte[]>(x => DataSource.Post(VaultApiController.GetMaxSessionVersionUri, dataSourceID, x));
        }

        public ConnectionLogEntity[] GetOpenedConnectionInfo(Guid connectionID)
        {
            return GetMultiData<ConnectionLogEntity>(x => DataSource.Post(ConnectionApiController.GetOpenedConnectionInfoUri, connectionID, x));
        }

        public ConnectionLogEntity[] GetOpenedConnections()
        {
            return GetMultiData<ConnectionLogEntity>(x => DataSource.Post(ConnectionApiController.GetOpenedConnectionsUri, x));
        }

        /// <summary>
        /// The PAM getters go through ExecuteAction with LogNoWarningIfNoSuchMethod rather than
        /// GetData, and read the payload from the Data property of the returned InfoDataEntity.
        /// </summary>
        public BrokeringTreeItem GetPamBrokeringTree()
        {
            var result = ExecuteAction<InfoDataEntity<BrokeringTreeItem>>(x => DataSource.Post(PamApiController.GetPamBrokeringTreeUri, x), ExecuteActionLogMode.LogNoWarningIfNoSuchMethod);

            // The null-conditional makes a null result from ExecuteAction come back as null rather
            // than throwing.
            return result?.Data;
        }

        public PamCredentialForBrokering GetPamCredentialsForBrokeringById(string credentialPAMID)
        {
            var result = ExecuteAction<InfoDataEntity<PamCredentialForBrokering>>(x => DataSource.Post(PamApiController.GetPamCredentialsForBrokeringByIdUri, credentialPAMID, x), ExecuteActionLogMode.LogNoWarningIfNoSuchMethod);

            return result?.Data;
        }

        public EntryNextAction GetPamNextAction(Guid connectionID)
        {
            var result = ExecuteAction<InfoDataEntity<EntryNextAction>>(x => DataSource.Post(PamApiController.GetPamNextActionUri, connectionID, x), ExecuteActionLogMode.LogNoWarningIfNoSuchMethod);

            return result?.Data;
        }

        /// <summary>
        /// The password arrives as a SecureString inside InfoDataEntity and is returned without
        /// being copied into a plain string here.
        /// </summary>
        public SecureString GetPamPassword(string credentialPAMID)
        {
            var result = ExecuteAction<InfoDataEntity<SecureString>>(x => DataSource.Post(PamApiController.GetPasswordUri, credentialPAMID, x), ExecuteActionLogMode.LogNoWarningIfNoSuchMethod);

            return result?.Data;
        }

        /// <summary>
        /// Uses the same ExecuteAction and log-mode path as the PAM calls.
        /// </summary>
        public string GetPersonalConnectionCacheID()
        {
            var info = ExecuteAction<InfoDataEntity<string>>(x => DataSource.Post(VaultApiController.GetPersonalConnectionCacheIdUri, x), ExecuteActionLogMode.LogNoWarningIfNoSuchMethod);

            // A null result gives string.Empty instead of null; if the result exists but its Data
            // is null, that null is still returned.
            return info != null ? info.Data : string.Empty;
        }

        public string GetPersonalConnections()
        {
            return GetData<String>(x => DataSource.Post(VaultApiController.GetPersonalConnectionUri, x));
        }

        /// <summary>
        /// Both the connection ID, passed as a string, and the attachment type are posted, so the
        /// server can tell which attachments to return.
        /// </summary>
        public AttachmentItem[] GetPrivateAttachments(string connectionID, PrivateAttachmentType privateAttachmentType)
        {
            return GetMultiData<AttachmentItem>(x => DataSource.Post(VaultApiController.GetPrivateAttachmentsUri, connectionID, privateAttachmentType, x));
        }

        public RepositoryEntity[] GetRepositories()
        {
            return GetMultiData<RepositoryEntity>(x => DataSource.Post(VaultApiController.GetRepositoriesUri, x));
        }

        public RepositoryEntity GetRepository(Guid repositoryID)
        {
            return GetData<RepositoryEntity>(x => DataSource.Post(VaultApiController.GetRepositoryUri, repositoryID, x));
        }

        public string GetRepositoryName(Guid repositoryID)
        {
            return GetData<String>(x => DataSource.Post(VaultApiController.GetRepositoryNameUri, repositoryID, x));
        }

        /// <summary>
        /// GetRepositoryRoles and GetRepositoryUsers post the same repository ID to different URIs
        /// and return the same RepositoryAssignmentEntity type.
        /// </summary>
        public RepositoryAssignmentEntity[] GetRepositoryRoles(Guid repositoryId)
        {
            return GetMultiData<RepositoryAssignmentEntity>(x => DataSource.Post(VaultApiController.GetRepositoryRolesUri, repositoryId, x));
        }

        public RepositoryAssignmentEntity[] GetRepositoryUsers(Guid repositoryId)
        {
            return GetMultiData<RepositoryAssignmentEntity>(x => DataSource.Post(VaultApiController.GetRepositoryUsersUri, repositoryId, x));
        }

        /// <summary>
        /// Posts a role ID, where the repository methods above post a repository ID, and returns
        /// that role's assignments.
        /// </summary>
        public RoleAssignment[] GetRoleAssignments(Guid roleId)
        {
            return GetMultiData<RoleAssignment>(x => DataSource.Post(VaultApiController.GetRoleAssignmentsUri, roleId, x));
        }

        public RoleEntity[] GetRoles()
        {
            return GetMultiData<RoleEntity>(x => DataSource.Post(VaultApiController.GetRolesUri, x));
        }
    }
}
