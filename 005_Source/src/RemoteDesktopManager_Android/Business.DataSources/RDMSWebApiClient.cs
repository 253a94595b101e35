/*
 * Forwards account, connection, repository, role and permission operations to the remote server's
 * web API. Each operation wraps one call on the shared webClient in a lambda and hands it to an
 * ExecuteServices helper; the generic argument names the entity type the call is expected to
 * return. The lambdas read webClient only when invoked, so they depend on PrepareLogin having
 * built it. ResetWebClient discards the client, and the next PrepareLogin builds a fresh one from
 * the current data source settings.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Server.ApiWrapper;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public sealed partial class RDMSWebApiClient : IRDMSClient
	{
		public BaseResultEntity MarkAsClosed(Guid connectionID)
		{
			return ExecuteServicesAction<SaveInfoEntity>(() => webClient.MarkAsClosed(connectionID));
		}

		public BaseResultEntity MarkAsClosedRunnings(Guid connectionID)
		{
			return ExecuteServicesAction<SaveInfoEntity>(() => webClient.MarkAsClosedRunnings(connectionID));
		}

		/// <summary>
		/// Sets up the web client before a login attempt.
		/// </summary>
		public void PrepareLogin()
		{
			// When offline, nothing is touched: an existing client is kept, and UserCanceled keeps
			// its value.
			if (IsOffline)
			{
				return;
			}
			// The client is created only once and then reused. Its base address is the data source
			// server with "/api/" appended, so a server value S gives S/api/.
			if (webClient == null)
			{
				webClient = new RDMSWebClient($"{DataSource.Server}/api/");
			}
			// Authentication mode and profiling are reapplied on every call, so setting changes
			// reach a client that is being reused.
			webClient.UseWindowsAuthentication = DataSource.GetWindowsAuthentication();
			webClient.ProfilerEnabled = ProfileService.IsRemoteEnabled;
			UserCanceled = false;
		}

		public BaseResultEntity ReleaseLockEdit(Guid connectionID)
		{
			return ExecuteServicesAction<SaveInfoEntity>(() => webClient.ReleaseLockEdit(connectionID));
		}

		public bool ResetPassword(UserEntity user, string newPassword)
		{
			// Uses the OrDefault helper, so a null result is handled by the check below.
			Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity result = ExecuteServicesActionOrDefault<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(() => webClient.ResetPassword(user, newPassword));
			if (result != null)
			{
				// Only a Success result counts as a reset; any other result, or no result, returns
				// false.
				return result.Result == Daldevel.RemoteDesktopManager.Business.Entities.ResultType.Success;
			}
			return false;
		}

		public void ResetServerCache(ServerCacheElement cacheElement)
		{
			// Goes through ApiClient rather than webClient, so this does not depend on
			// PrepareLogin having run.
			ApiClient.InvalidateCacheElement(cacheElement);
		}

		public void ResetWebClient()
		{
			// Clearing the client makes the next PrepareLogin build a new one, using the current
			// server address.
			webClient = null;
			UserCanceled = false;
		}

		public bool SafeNetValidation(string accountName, string passCode)
		{
			// Uses the data-action helper, which yields the bool the server returns rather than a
			// result entity.
			return ExecuteServicesDataAction<bool>(() => webClient.SafeNetValidation(accountName, passCode));
		}

		public BaseResultEntity SaveAccount(SaveAccountInfoEntity accountInfo)
		{
			return ExecuteServicesAction<SaveInfoEntity>(() => webClient.SaveAccount(accountInfo));
		}

		public BaseResultEntity SaveAccount(UserProfileModel accountInfo)
		{
			return ExecuteServicesAction<SaveInfoEntity>(() => webClient.SaveAccount(accountInfo));
		}

		public BaseResultEntity SaveAttachment(AttachmentItem attachment)
		{
			return ExecuteServicesAction<SaveInfoEntity>(() => webClient.SaveAttachment(attachment));
		}

		public BaseResultEntity SaveBackupJob(BackupJobEntity backupJob)
		{
			return ExecuteServicesAction<SaveInfoEntity>(() => webClient.SaveBackupJob(backupJob));
		}

		public BaseResultEntity SaveConnection(ConnectionInfoEntity connection)
		{
			// Connection saves go through the OrLog helper with Default log mode, unlike most
			// saves here, which use ExecuteServicesAction.
			return ExecuteServicesOrLogAction<SaveInfoEntity>(() => webClient.SaveConnection(connection), ExecuteActionLogMode.Default);
		}

		public BaseResultEntity SaveConnectionOverride(ConnectionOverrideInfoEntity connectionOverride)
		{
			return ExecuteServicesAction<SaveInfoEntity>(() => webClient.SaveConnectionOverride(connectionOverride));
		}

		public BaseResultEntity SaveConnections(ConnectionInfoEntity[] connectionInfos)
		{
			return ExecuteServicesOrLogAction<SaveInfoEntity>(() => webClient.SaveConnections(connectionInfos), ExecuteActionLogMode.Default);
		}

		public BaseResultEntity SaveDataSourceSettings(DataSourceSettingsEntity dataSourceSettings)
		{
			return ExecuteServicesAction<SaveInfoEntity>(() => webClient.SaveDataSourceSettings(dataSourceSettings));
		}

		public BaseResultEntity SaveGroupInfo(string originalName, GroupInfoEntity groupInfo)
		{
			return ExecuteServicesAction<BaseResultEntity>(() => webClient.SaveGroupInfo(originalName, groupInfo));
		}

		public BaseResultEntity SavePermissions(Daldevel.Server.ApiWrapper.Models.DataSourcePermissionModel model)
		{
			return ExecuteServicesAction<SaveInfoEntity>(() => webClient.SavePermissions(model));
		}

		public void SavePersonalConnections(string content)
		{
			// The helper's result is discarded, because this method returns nothing.
			ExecuteServicesOrLogAction<SaveInfoEntity>(() => webClient.SavePersonalConnections(content), ExecuteActionLogMode.Default);
		}

		public BaseResultEntity SaveRepository(RepositoryEntity repository)
		{
			return ExecuteServicesAction<BaseResultEntity>(() => webClient.SaveRepository(repository));
		}

		public BaseResultEntity SaveLicenses(DataSourceLicense[] licenses)
		{
			return null;
		}

		public BaseResultEntity SaveLicenseUsers(LicenseAssignmentEntity[] licenseAssigment)
		{
			return null;
		}

		public BaseResultEntity SaveRepositoryRoles(Guid repositoryId, RepositoryAssignmentEntity[] rolesAssigment)
		{
			// Repository role and user assignments expect an InfoDataEntity wrapping a SaveResult,
			// not a plain SaveInfoEntity.
			return ExecuteServicesAction<InfoDataEntity<SaveResult>>(() => webClient.SaveRepositoryRoles(repositoryId, rolesAssigment));
		}

		public BaseResultEntity SaveRepositoryUsers(Guid repositoryId, RepositoryAssignmentEntity[] usersAssigment)
		{
			return ExecuteServicesAction<InfoDataEntity<SaveResult>>(() => webClient.SaveRepositoryUsers(repositoryId, usersAssigment));
		}

		public BaseResultEntity SaveRole(RoleEntity role, SaveRoleElement saveElement)
		{
			// Role saves name BaseResultEntity as the expected type; SaveElement says which part
			// of the role is saved.
			return ExecuteServicesAction<BaseResultEntity>(() => webClient.SaveRole(role, saveElement));
		}

		public BaseResultEntity SaveRoleAssignments(Guid roleId, RoleAssignment[] assignments)
		{
			return ExecuteServicesAction<BaseResultEntity>(() => webClient.SaveRoleAssignments(roleId, assignments));
		}
	}
}
