/*
 * Fetches data from the remote server through a fixed pattern: each method builds a request,
 * either a Json object naming an "/RDMSWebApi/..." route with its arguments or a predefined
 * Methods entry, and wraps the fetch in a lambda. The lambda is passed to ExecuteMethod, which
 * runs it. GetInformationDataEntry reads a single typed value, and GetInformationMultipleData
 * reads an array. A few methods add their own handling: local deserialization, a cancel check with
 * a result-status test, or a retry with a different request.
 */
using System;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Newtonsoft.Json;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models.DPS;
using Daldevel.RemoteDesktopManager.Business.Models.Dto;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Managers.RDMOManager;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Utils;
using Daldevel.Utils.Logging;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public sealed partial class RDMSWebApiClient : IRDMSClient
	{
		public ConnectionStateInformationDetail GetCheckOut(Guid connectionID)
		{
			// The Json constructor takes the route followed by alternating name/value pairs. Here
			// there is one pair, with the connection ID sent under the
			// JsonNames.ConnectionIDiOSAndroid key.
			return ExecuteMethod(() => GetInformationDataEntry<ConnectionStateInformationDetail>(new Json("/RDMSWebApi/GetCheckOut", JsonNames.ConnectionIDiOSAndroid, connectionID)));
		}

		public CacheValues GetConnectionCacheIDAndVersion(Guid dataSourceID)
		{
			return ExecuteMethod(() => GetInformationDataEntry<CacheValues>(new Json("/RDMSWebApi/GetConnectionCacheIDAndVersion", "dataSourceIDiOSAndroid", dataSourceID)));
		}

		public ConnectionHandbookPage GetConnectionHandbookPage(Guid connectionID, Guid pageID)
		{
			// Two name/value pairs follow the route, so the request carries both the connection ID
			// and the page ID.
			return ExecuteMethod(() => GetInformationDataEntry<ConnectionHandbookPage>(new Json("/RDMSWebApi/GetConnectionHandbookPage", JsonNames.ConnectionIDiOSAndroid, connectionID, "pageID", pageID)));
		}

		public ConnectionHandbookPage[] GetConnectionHandbookPages(Guid connectionID)
		{
			// Uses the multiple-data reader, so the result is an array of pages rather than a
			// single page.
			return ExecuteMethod(() => GetInformationMultipleData<ConnectionHandbookPage>(new Json("/RDMSWebApi/GetConnectionHandbookPages", JsonNames.ConnectionIDiOSAndroid, connectionID)));
		}

		public ConnectionHandbookPageHistory[] GetConnectionHandbookPagesHistory(Guid connectionID)
		{
			return ExecuteMethod(() => GetInformationMultipleData<ConnectionHandbookPageHistory>(new Json("/RDMSWebApi/GetConnectionHandbookPagesHistory", JsonNames.ConnectionIDiOSAndroid, connectionID)));
		}

		public ConnectionHandbookPageSummary[] GetConnectionHandbookPagesSummary(Guid connectionID)
		{
			return ExecuteMethod(() => GetInformationMultipleData<ConnectionHandbookPageSummary>(new Json("/RDMSWebApi/GetConnectionHandbookPagesSummary", JsonNames.ConnectionIDiOSAndroid, connectionID)));
		}

		public string GetConnectionLogsBackup(DeleteConnectionLogFilter filter)
		{
			return ExecuteMethod(() => GetInformationDataEntry<string>(new Json("/RDMSWebApi/GetConnectionLogsBackup", JsonNames.DeleteConnectionLogFilteriOSAndroid, filter)));
		}

		public string GetConnectionOverridesHash()
		{
			// No arguments are needed, so the predefined Methods entry is used instead of building
			// a Json request.
			return ExecuteMethod(() => GetInformationDataEntry<string>(Methods.GetConnectionOverridesHash));
		}

		public ConnectionInfoEntity[] GetConnectionsWithMultiVaultFilter(Guid[] repositoryIDs, MultiVaultSearchItemParameters searchParameters)
		{
			// ToDtoModel runs inside the lambda, so the search parameters are converted only when
			// ExecuteMethod invokes the delegate. The repository IDs and the converted options
			// become two name/value pairs.
			return ExecuteMethod(() => GetInformationMultipleData<ConnectionInfoEntity>(new Json("/RDMSWebApi/GetConnectionsMultiVaultFilter", "repositoryIDsiOSAndroid", repositoryIDs, "searchItemV2Options", searchParameters.ToDtoModel())));
		}

		public ConnectionType[] GetConnectionTypes(Guid[] repositoryIDs)
		{
			return ExecuteMethod(() => GetInformationMultipleData<ConnectionType>(new Json("/RDMSWebApi/GetConnectionTypes", "repositoryIDsiOSAndroid", repositoryIDs)));
		}

		public CredentialEntryDetails GetCredentialEntryDetails(Guid connectionId)
		{
			// The payload comes back as raw bytes rather than a typed object.
			byte[] data = ExecuteMethod(() => GetInformationDataEntry<byte[]>(new Json("/RDMSWebApi/GetCredentialEntryDetails", "connectionIdiOSAndroid", connectionId)));

			// SerializationManager turns the bytes into CredentialEntryDetails on the client. When
			// no bytes come back, the method returns null without attempting to deserialize.
			return data != null ? (CredentialEntryDetails)SerializationManager.LoadObjectFromBytes(data, typeof(CredentialEntryDetails)) : null;
		}

		public EntrySummary GetCredentialsTree(Guid repositoryId)
		{
			return ExecuteMethod(() => GetInformationDataEntry<EntrySummary>(new Json("/RDMSWebApi/GetCredentialsTree", "repositoryIdiOSAndroid", repositoryId)));
		}

		public UserEntity GetCurrentUser(string password)
		{
			// LoginParameters is built when the lambda runs. It takes the current Windows user
			// name and machine name at that moment, together with the caller's password.
			return ExecuteMethod(() => GetInformationDataEntry<UserEntity>(new Json("/RDMSWebApi/GetCurrentUser", JsonNames.LoginParametersiOSAndroid, new LoginParameters { LocalUserName = SecurityManager.CurrentWindowsUserName, LocalMachineName = EnvironmentUtils.MachineName, Password = password })));
		}

		public CustomUserPasswordPolicy GetCustomUserPasswordPolicy()
		{
			// This overload takes an ExecuteActionLogMode and returns a wrapper, so the policy is
			// read from its Data property instead of being returned directly.
			return ExecuteMethod(() => GetInformationDataEntry<CustomUserPasswordPolicy>(Methods.GetCustomUserPasswordPolicy), ExecuteActionLogMode.Default).Data;
		}

		public DataSourceSettingsEntity GetData(string proxyConnectionCacheID, byte[] version, string repositoryID)
		{
			// When the user has cancelled, the method returns null before any request is built or
			// sent.
			if (UserCanceled)
			{
				return null;
			}

            // The cache ID, version bytes and repository ID travel together in one
            // DataOptionsEntity under a single JSON name.
            InfoDataEntity<DataSourceSettingsEntity> result = this.ExecuteMethod(() => GetInformationDataEntry<DataSourceSettingsEntity>(new Json("/RDMSWebApi/GetData", JsonNames.DataOptionsEntityiOSAndroid, new DataOptionsEntity
            {
                ConnectionCacheID = proxyConnectionCacheID,
                Version = version,
                RepositoryID = repositoryID
            })), ExecuteActionLogMode.Default);

            // Both a null wrapper and a non-success result lead to null, so a caller receiving
            // null cannot tell a failure from an empty answer.
            if (result == null) return null;

            return (result.Result == ResultValue.Success) ? result.Data : null;
		}

		public BackupLogEntity[] GetDatabaseBackupLogs(string backupLogId)
		{
			// Unlike most requests here, the backup log ID is a string, and its key has no
			// iOSAndroid suffix.
			return ExecuteMethod(() => GetInformationMultipleData<BackupLogEntity>(new Json("/RDMSWebApi/GetDatabaseBackupLogs", "backupLogId", backupLogId)));
		}

		public DataSourceInfoEntity GetDataSourceInfo()
		{
			return ExecuteMethod(() => GetInformationDataEntry<DataSourceInfoEntity>(Methods.GetDataSourceInfo));
		}

		public DataSourcePermissionModel GetDataSourcePermissions()
		{
			return ExecuteMethod(() => GetInformationDataEntry<DataSourcePermissionModel>(Methods.GetDataSourcePermissions));
		}

		public DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories()
		{
			return ExecuteMethod(() => GetInformationMultipleData<DataSourceSettingHistoryEntity>(Methods.GetDataSourceSettingHistories));
		}

		public string GetDataSourceSettingHistoryData(int historyData)
		{
			// The int argument is sent under the "historyDataiOSAndroid" key.
			return ExecuteMethod(() => GetInformationDataEntry<string>(new Json("/RDMSWebApi/GetDataSourceSettingHistoryData", "historyDataiOSAndroid", historyData)));
		}

		public DuoDevice[] GetDuoDevices(string username)
		{
			try
			{
				// The username-specific route is tried first.
				return ExecuteMethod(() => GetInformationMultipleData<DuoDevice>(new Json("/RDMSWebApi/GetDuoDevices", "username", username)));
			}
			catch
			{
				// Any exception from the first attempt triggers this parameterless request, which
				// does not send the username. An exception thrown here is not caught and reaches
				// the caller.
				return ExecuteMethod(() => GetInformationMultipleData<DuoDevice>(Methods.GetDuoDevices));
			}
		}

		public DuoSettingsEntity GetDuoSettings()
		{
			return ExecuteMethod(() => GetInformationDataEntry<DuoSettingsEntity>(Methods.GetDuoSettings));
		}

		public DataSourceSettings GetEditDataSourceSettings()
		{
			return ExecuteMethod(() => GetInformationDataEntry<DataSourceSettings>(Methods.GetDataSource));
		}

		public string GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateAttachmentType)
		{
			// The connection ID is a string here rather than a Guid. The attachment type is sent
			// as a second name/value pair.
			return ExecuteMethod(() => GetInformationDataEntry<string>(new Json("/RDMSWebApi/GetEmbeddedAttachment", JsonNames.ConnectionIDiOSAndroid, connectionID, "privateAttachmentType", privateAttachmentType)));
		}

		public bool GetForcePublicIPValidation()
		{
			// The server's answer is read directly as a bool.
			return ExecuteMethod(() => GetInformationDataEntry<bool>(Methods.GetForcePublicIPValidation));
		}

		public GroupInfoHistoryEntity[] GetGroupInfoHistories(Guid groupInfoID)
		{
			return ExecuteMethod(() => GetInformationMultipleData<GroupInfoHistoryEntity>(new Json("/RDMSWebApi/GetGroupInfoHistories", "groupInfoIDiOSAndroid", groupInfoID)));
		}

		public string GetGroupInfoHistoryData(int historyID)
		{
			return ExecuteMethod(() => GetInformationDataEntry<string>(new Json("/RDMSWebApi/GetGroupInfoHistoryData", JsonNames.HistoryIDiOSAndroid, historyID)));
		}

		public GroupInfoEntity[] GetGroupInfos()
		{
			return ExecuteMethod(() => GetInformationMultipleData<GroupInfoEntity>(Methods.GetGroupInfos));
		}

		public GroupInfoEntity[] GetGroupInfosByUserInfoId(Guid userInfoId)
		{
			// The user ID is sent under JsonNames.UserInfoIdiOSAndroid, and every group returned
			// for it comes back as an array.
			return ExecuteMethod(() => GetInformationMultipleData<GroupInfoEntity>(new Json("/RDMSWebApi/GetGroupInfosByUserInfoId", JsonNames.UserInfoIdiOSAndroid, userInfoId)));
		}

		public string[] GetGroupNames()
		{
			// Names are read as a plain string array rather than as entities.
			return ExecuteMethod(() => GetInformationMultipleData<string>(Methods.GetGroupNames));
		}
	}
}
