/*
 * Carries out the client's delete, download, remote-command and settings-read operations by
 * turning each synchronous call into a named collaboration command. Each method builds a lambda
 * that calls ForwardCollaborationCommandTaskAsync with a command name, its arguments (a single
 * value, a value tuple or none) and, in most cases, a RemoteCommandSecurityContext. It then hands
 * that lambda to one of the ExecuteAndWait helpers, which block and return the response entity,
 * its Data payload or its item array. The methods keep no state of their own and need no call
 * order.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Business.Collaboration;
using Daldevel.RemoteDesktopManager.Business.Collaboration.Abstractions.Api;
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public sealed partial class RDMSWebApiClient : IRDMSClient
    {
        /// <summary>
        /// Reports success only when a response came back and its Result is Success.
        /// ExecuteAndWaitTask can return null, as the check allows for, and that yields false
        /// instead of an exception. The history ID is sent as a string here, while the other
        /// history deletes send an int.
        /// </summary>
        public bool DeleteConnectionHandbookHistory(string historyID)
        {
            DeleteInfoEntity deleteTask;
            // ExecuteActionLogMode.None is passed to every ExecuteAndWaitTask call in this file;
            // the Result, Data and Entity helpers take no log mode.
            deleteTask = this.ExecuteAndWaitTask<DeleteInfoEntity>(() => this.ForwardCollaborationCommandTaskAsync<DeleteInfoEntity>("DeleteConnectionHandbookHistory", historyID, RemoteCommandSecurityContext.ServerAccount), ExecuteActionLogMode.None);
            if (deleteTask != null)
            {
                return deleteTask.Result == Result.Success;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same null-then-Success check as the history delete, keyed by a Guid page ID.
        /// </summary>
        public bool DeleteConnectionHandbookPage(Guid pageID)
        {
            DeleteInfoEntity deleteTask;
            deleteTask = this.ExecuteAndWaitTask<DeleteInfoEntity>(() => this.ForwardCollaborationCommandTaskAsync<DeleteInfoEntity>("DeleteConnectionHandbookPage", pageID, RemoteCommandSecurityContext.ServerAccount), ExecuteActionLogMode.None);

            if (deleteTask != null)
            {
                return deleteTask.Result == Result.Success;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The server answers with a boolean wrapped in InfoDataEntity&lt;bool&gt;, and
        /// ExecuteAndWaitDataTask returns that Data value directly instead of a Result comparison.
        /// </summary>
        public bool DeleteConnectionLogs(DeleteConnectionLogFilter filter)
        {
            return this.ExecuteAndWaitDataTask<bool>(() => this.ForwardCollaborationCommandTaskAsync<InfoDataEntity<bool>>("DeleteConnectionLogs", filter, RemoteCommandSecurityContext.ServerAccount));
        }

        /// <summary>
        /// Same null-then-Success pattern, with an integer history ID.
        /// </summary>
        public bool DeleteDataSourceSettingHistory(int historyId)
        {
            DeleteInfoEntity deleteTask;
            deleteTask = this.ExecuteAndWaitTask<DeleteInfoEntity>(() => this.ForwardCollaborationCommandTaskAsync<DeleteInfoEntity>("DeleteDataSourceSettingHistory", historyId, RemoteCommandSecurityContext.ServerAccount), ExecuteActionLogMode.None);
            if (deleteTask != null)
            {
                return deleteTask.Result == Result.Success;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the whole result entity so the caller can read its Result and details, rather
        /// than reducing it to a bool.
        /// </summary>
        public BaseResultEntity DeleteGroupInfo(Guid securityGroupId)
        {
            return this.ExecuteAndWaitResultTask<BaseResultEntity>(() => this.ForwardCollaborationCommandTaskAsync<BaseResultEntity>("DeleteGroupInfo", securityGroupId, RemoteCommandSecurityContext.ServerAccount));
        }

        public BaseResultEntity DeleteGroupInfoHistory(int historyID)
        {
            return this.ExecuteAndWaitResultTask<BaseResultEntity>(() => this.ForwardCollaborationCommandTaskAsync<BaseResultEntity>("DeleteGroupInfoHistory", historyID, RemoteCommandSecurityContext.ServerAccount));
        }

        public void DeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
        {
            // The three optional filters travel as one value tuple, so all three reach the server,
            // nulls included. No security context is passed, and the SaveInfoEntity response is
            // discarded, so the method gives no sign of the outcome.
            this.ExecuteAndWaitTask<SaveInfoEntity>(() => this.ForwardCollaborationCommandTaskAsync<SaveInfoEntity>("DeleteHistory", (connectionID, historyID, date)), ExecuteActionLogMode.None);
        }

        public BaseResultEntity DeletePasswordConfiguration(PasswordConfiguration configuration)
        {
            // The response is requested as DeleteInfoEntity, the type the boolean deletes check,
            // and is handed back through the BaseResultEntity return type.
            return this.ExecuteAndWaitResultTask<DeleteInfoEntity>(() => this.ForwardCollaborationCommandTaskAsync<DeleteInfoEntity>("DeletePasswordConfiguration", configuration, RemoteCommandSecurityContext.ServerAccount));
        }

        public BaseResultEntity DeleteRepository(Guid repositoryId, Guid? newRepositoryID)
        {
            // Both IDs go in one tuple; the nullable replacement ID is forwarded as is, null
            // included.
            return this.ExecuteAndWaitResultTask<BaseResultEntity>(() => this.ForwardCollaborationCommandTaskAsync<BaseResultEntity>("DeleteRepository", (repositoryId, newRepositoryID), RemoteCommandSecurityContext.ServerAccount));
        }

        public BaseResultEntity DeleteRoleInfo(Guid id)
        {
            return this.ExecuteAndWaitResultTask<BaseResultEntity>(() => this.ForwardCollaborationCommandTaskAsync<BaseResultEntity>("DeleteRoleInfo", id, RemoteCommandSecurityContext.ServerAccount));
        }

        public BaseResultEntity DeleteUserInfo(Guid id)
        {
            return this.ExecuteAndWaitResultTask<BaseResultEntity>(() => this.ForwardCollaborationCommandTaskAsync<BaseResultEntity>("DeleteUserInfo", id, RemoteCommandSecurityContext.ServerAccount));
        }

        public BaseResultEntity DeleteUserInfoHistory(int historyID)
        {
            return this.ExecuteAndWaitResultTask<BaseResultEntity>(() => this.ForwardCollaborationCommandTaskAsync<BaseResultEntity>("DeleteUserInfoHistory", historyID, RemoteCommandSecurityContext.ServerAccount));
        }

        public BaseResultEntity DeleteUserRoamingSetting(Guid settingID)
        {
            // No security context is passed, unlike the group, role and user deletes above.
            return this.ExecuteAndWaitResultTask<BaseResultEntity>(() => this.ForwardCollaborationCommandTaskAsync<BaseResultEntity>("DeleteUserRoamingSetting", settingID));
        }

        public byte[] DownloadAttachmentDocument(Guid attachmentID)
        {
            // The attachment arrives as the byte array in the response's Data, so the whole
            // document is held in memory.
            return this.ExecuteAndWaitDataTask<byte[]>(() => this.ForwardCollaborationCommandTaskAsync<InfoDataEntity<byte[]>>("DownloadAttachmentDocument", attachmentID, RemoteCommandSecurityContext.ServerAccount));
        }

        public void EntriesDeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
        {
            // Same tuple and discarded response as DeleteHistory, under a different command name.
            this.ExecuteAndWaitTask<SaveInfoEntity>(() => this.ForwardCollaborationCommandTaskAsync<SaveInfoEntity>("EntriesDeleteHistory", (connectionID, historyID, date)), ExecuteActionLogMode.None);
        }

        public RemoteCommandBatchResult ExecuteBatchRemoteCommands(RemoteCommandBatchInput input)
        {
            // Batches are forwarded with RemoteCommandSecurityContext.Unsecured rather than
            // ServerAccount.
            return this.ExecuteAndWaitDataTask<RemoteCommandBatchResult>(() => this.ForwardCollaborationCommandTaskAsync<InfoDataEntity<RemoteCommandBatchResult>>("ExecuteBatchRemoteCommands", input, RemoteCommandSecurityContext.Unsecured));
        }

        public RemoteCommandResult ExecuteRemoteCommand(string commandName, RemoteCommandInput input)
        {
            // Here the security context is not a separate argument: it is packed into the tuple
            // with the command name and input, so it travels as payload while the forwarding call
            // itself gets no context.
            return this.ExecuteAndWaitDataTask<RemoteCommandResult>(() => this.ForwardCollaborationCommandTaskAsync<InfoDataEntity<RemoteCommandResult>>("ExecuteRemoteCommand", (commandName, RemoteCommandSecurityContext.Unsecured, input)));
        }

        public string[] GenerateAlternateBackupCodes()
        {
            InfoDataEntity<string[]> generateBackupCodes;
            generateBackupCodes = this.ExecuteAndWaitTask<InfoDataEntity<string[]>>(() => this.ForwardCollaborationCommandTaskAsync<InfoDataEntity<string[]>>("GenerateAlternateBackupCodes"), ExecuteActionLogMode.None);
            // A missing response and a non-Success Result both map to null, so callers cannot tell
            // them apart and must treat null as no codes.
            if (generateBackupCodes == null || generateBackupCodes.Result != Result.Success)
            {
                return null;
            }
            return generateBackupCodes.Data;
        }

        public bool GenerateAndSendAlternateEmailValidationCode()
        {
            // PrepareLogin runs before the command is forwarded, the only method in this part of
            // the class that does so. The server command name, SendEmailValidationCodeToAlternate,
            // differs from the method name.
            PrepareLogin();
            // The security context is the only argument after the command name, so no payload is
            // sent.
            return this.ExecuteAndWaitDataTask<bool>(() => ForwardCollaborationCommandTaskAsync<InfoDataEntity<bool>>("SendEmailValidationCodeToAlternate", RemoteCommandSecurityContext.ServerAccount));
        }

        public AccountInfoEntity GetAccountInfo()
        {
            return this.ExecuteAndWaitDataTask<AccountInfoEntity>(() => this.ForwardCollaborationCommandTaskAsync<InfoDataEntity<AccountInfoEntity>>("GetAccountInfo"));
        }

        public ConnectionLogEntity[] GetAdministrationLogs(LogAdministrationFilter logFilter)
        {
            var aux = this.ExecuteAndWaitMultipleDataTask<ConnectionLogEntity>(() => this.ForwardCollaborationCommandTaskAsync<InfoMultipleDataEntity<ConnectionLogEntity>>("GetAdministrationLogs", logFilter, RemoteCommandSecurityContext.ServerAccount));
            // A null result becomes an empty array so callers can iterate without a null check.
            // GetAllConnectionStates and GetAttachments below return the helper's result
            // unchanged, null included.
            if (aux == null)
            {
                return new ConnectionLogEntity[0];
            }
            return aux;
        }

        public ConnectionStateInformation[] GetAllConnectionStates()
        {
            return this.ExecuteAndWaitMultipleDataTask<ConnectionStateInformation>(() => this.ForwardCollaborationCommandTaskAsync<InfoMultipleDataEntity<ConnectionStateInformation>>("GetAllConnectionStates"));
        }

        public AttachmentItem[] GetAttachments(string connectionID)
        {
            return this.ExecuteAndWaitMultipleDataTask<AttachmentItem>(() => this.ForwardCollaborationCommandTaskAsync<InfoMultipleDataEntity<AttachmentItem>>("GetAttachments", connectionID, RemoteCommandSecurityContext.ServerAccount));
        }

        public AuthAnvilSettingsEntity GetAuthAnvilSettings()
        {
            InfoDataEntity<AuthAnvilSettingsEntity> taskAuthAnvilSettings;
            // ExecuteAndWaitEntityTask returns the whole wrapper so its Result can be checked
            // here. Only a Success response yields its Data; a null or failed response yields
            // null.
            taskAuthAnvilSettings = this.ExecuteAndWaitEntityTask<InfoDataEntity<AuthAnvilSettingsEntity>>(() => this.ForwardCollaborationCommandTaskAsync<InfoDataEntity<AuthAnvilSettingsEntity>>("GetAuthAnvilSettings"));
            if (taskAuthAnvilSettings != null && taskAuthAnvilSettings.Result == Result.Success)
            {
                return taskAuthAnvilSettings.Data;
            }
            return null;
        }

        public BackupJobEntity GetBackupJob()
        {
            // The backup job is the Data of an InfoDataEntity, requested with no arguments and no
            // security context.
            return this.ExecuteAndWaitDataTask<BackupJobEntity>(() => ForwardCollaborationCommandTaskAsync<InfoDataEntity<BackupJobEntity>>("GetBackupJob"));
        }
    }
}
