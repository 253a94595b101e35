/*
 * Exposes server queries and session calls for the remote data source by handing each request, as
 * a lambda over RDMSHttpClient, to one of the ExecuteServer helpers and returning what they give
 * back. Most methods pass that result straight through. A few decode it further: GetServerTime
 * checks an echoed GUID, and Login turns the reply into an RDMSLoginInfo and records its outcome
 * in _loginSuccess. Login reads DataSource.ServerInfo first, so DataSource must be assigned before
 * it is called, or a NullReferenceException follows.
 */
using System;
using Newtonsoft.Json.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Enums;
using Daldevel.RemoteDesktopManager.Business.Models;
using Daldevel.RemoteDesktopManager.Services.WebServices;
using RestSharp;
using Daldevel.Crypto;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business.LocalPreferences;
using Daldevel.RemoteDesktopManager.Business.AzureAD;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Managers;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public sealed partial class RDMSWebApiClient : IRDMSClient
    {
        /// <summary>
        /// True after a login whose result is Success, TwoFactorAuthenticationRequire or
        /// PasswordExpirationApproaching. False after any other result, and also when the server
        /// returns no login data.
        /// </summary>
        private bool _loginSuccess;

        public RDMSConnectionDataSource DataSource { get; set; }

	    public SecurityGroupAssignment[] GetSecurityGroupAssignments(Guid securityGroupId)
        {
		    return ExecuteServerMultiple<SecurityGroupAssignment>(() => RDMSHttpClient.GetSecurityGroupAssignments(securityGroupId));
        }

        public Server.ApiWrapper.Models.ServerDiagnostic GetServerDiagnostic()
        {
            return ExecuteServerSingle<Server.ApiWrapper.Models.ServerDiagnostic>(() => RDMSHttpClient.ServerDiagnostic(true));
        }

	    public WebServerInfo GetServerInformation()
        {
		    var dataEntity = ExecuteServer<WebServerInfo>(() => RDMSHttpClient.ServerInfo(true));

		    // Only a Success result yields data; a missing entity or any other result gives null.
		    if (dataEntity != null && dataEntity.Result == ServerResult.Success)
            {
                return dataEntity.Data;
            }

            return null;
        }

	    public DateTime? GetServerTime()
        {
            try
            {
			    // A fresh GUID per call lets the reply be matched to this request: the echoed
			    // bytes must start with the same 16 GUID bytes, followed by the server time as
			    // Int64 ticks.
			    Guid id = Guid.NewGuid();
			    var response =
				    ExecuteServerSingle<string>(() => RDMSHttpClient.Echo(Convert.ToBase64String(id.ToByteArray())));

                var buffer = Convert.FromBase64String(response);
                var idSize = new byte[16];
                // With a 24-byte reply, 8 bytes go here and ToInt64 reads them. Extra bytes are
                // ignored. A reply shorter than 16 bytes makes this size negative and the
                // allocation throws.
                var timeSize = new byte[(buffer.Length - idSize.Length)];
                Buffer.BlockCopy(buffer, 0, idSize, 0, idSize.Length);
                Buffer.BlockCopy(buffer, idSize.Length, timeSize, 0, timeSize.Length);
			    // A GUID mismatch returns null rather than a time, so a reply to another request
			    // is never taken as the clock.
			    return id != new Guid(idSize) ? (DateTime?)null : new DateTime(BitConverter.ToInt64(timeSize, 0));
		    }
		    catch
		    {
			    // Any failure (null or non-base64 response, too few bytes, ticks outside the
			    // DateTime range) yields null instead of an exception.
			    return null;
		    }
        }

	    public byte[][] GetServerVersions()
	    {
		    // Unlike the neighbouring getters, any exception from the call is caught here and
		    // returned as null.
		    try
		    {
			    return ExecuteServerMultiple<byte[]>(() => RDMSHttpClient.ServerVersions2());
		    }
		    catch
		    {
			    return null;
		    }
	    }

	    public SubscriptionEntity[] GetSubscriptions(Guid userId)
        {
		    return ExecuteServerMultiple<SubscriptionEntity>(() => RDMSHttpClient.GetSubscriptions(userId));
        }

	    public RemoteCommandDefinition[] GetSupportedRemoteCommands()
	    {
		    return ExecuteServerMultiple<RemoteCommandDefinition>(() => RDMSHttpClient.GetSupportedRemoteCommands());
	    }

	    public TodoEntity[] GetTodoData(RDMSTodoFilter todoFilter)
        {
		    return ExecuteServerMultiple<TodoEntity>(() => RDMSHttpClient.GetTodoData(todoFilter));
        }

	    public int GetTwoFactorEmailInterval()
        {
		    InfoDataEntity<int> dataEntity = ExecuteServer<int>(() => RDMSHttpClient.TwoFactorSecurityEmailInfo());

		    // A missing entity or non-success result falls back to the fixed value below.
		    if (dataEntity != null && dataEntity.Result == ServerResult.Success)
			    return dataEntity.Data;

		    return 10; // .by default valid during 10 minutes
	    }

	    public TwoFactorInfo GetTwoFactorInfo(string userSecurityEntityID)
	    {
		    return ExecuteServerSingle<TwoFactorInfo>(() => RDMSHttpClient.TwoFactorAdminGetInfoForUser(userSecurityEntityID));
	    }

	    public TwoFactorAuthenticationType[] GetTwoFactorSupportedType()
	    {
		    return ExecuteServerMultiple<TwoFactorAuthenticationType>(() => RDMSHttpClient.TwoFactorAdminGetSupportedType());
	    }

	    public UserEntity GetUser(Guid userId)
        {
		    return ExecuteServerSingle<UserEntity>(() => RDMSHttpClient.GetUser(userId));
        }

	    public Guid[] GetUserGroupInfos(Guid userInfoId)
        {
		    return ExecuteServerMultiple<Guid>(() => RDMSHttpClient.GetUserGroupInfos(userInfoId));
        }

	    public UserInfoHistoryEntity[] GetUserInfoHistories(Guid userInfoID)
        {
		    return ExecuteServerMultiple<UserInfoHistoryEntity>(() => RDMSHttpClient.GetUserInfoHistories(userInfoID));
        }

	    public string GetUserInfoHistoryData(int historyID)
        {
		    return ExecuteServerSingle<string>(() => RDMSHttpClient.GetUserInfoHistoryData(historyID));
        }

	    public string[] GetUserNames()
        {
		    return ExecuteServerMultiple<string>(() => RDMSHttpClient.GetUserNames());
        }

	    public Server.Models.UserRoamingSettingModel GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
        {
		    return ExecuteServerSingle<Server.Models.UserRoamingSettingModel>(() => RDMSHttpClient.GetUserRoamingSettings(settingType, cacheId));
	    }

	    public UserEntity[] GetUsers()
        {
		    return ExecuteServerMultiple<UserEntity>(() => RDMSHttpClient.GetUsers());
	    }

	    public UserListItem[] GetUsersList()
        {
		    return ExecuteServerMultiple<UserListItem>(() => RDMSHttpClient.GetUsersList());
        }

	    public string[] GetUsersLocked()
        {
		    return ExecuteServerMultiple<string>(() => RDMSHttpClient.GetUsersLocked());
        }

	    public Guid[] GetUsersWithSubscription()
	    {
		    return ExecuteServerMultiple<Guid>(() => RDMSHttpClient.GetUsersWithSubscription());
	    }

	    public UserInfoTemplate[] GetUserTemplates()
        {
		    return ExecuteServerMultiple<UserInfoTemplate>(() => RDMSHttpClient.GetUserTemplates());
        }

	    public bool IsRemoteCommandSupported(string commandName)
        {
		    // Logging is turned off for this probe. Only the presence of Data is tested, not the
		    // result code, unlike GetServerInformation.
		    var result = ExecuteServer<RemoteCommandDefinition>(() => RDMSHttpClient.GetSupportedRemoteCommand(commandName), ExecuteActionLogMode.No);

		    return result != null && result.Data != null;
        }

	    public bool IsRepositoryEmpty(Guid repositoryID)
        {
		    return ExecuteServerSingle<bool>(() => RDMSHttpClient.IsRepositoryEmpty(repositoryID));
        }

	    public void KeepAlive()
	    {
		    // The returned entity is discarded; only the side effect of the request matters.
		    ExecuteServer<bool>(() => RDMSHttpClient.KeepAlive(), ExecuteActionLogMode.MumError);
	    }

	    public BaseResultEntity LockEdit(Guid connectionID)
        {
		    return ExecuteServerSave(() => RDMSHttpClient.LockEdit(connectionID));
        }

        public RDMSLoginInfo Login(string userName, LoginParameters parameters)
        {
	        var serverInfo = DataSource.ServerInfo;

	        // A cached server-info failure that carries an exception is rethrown before any login
	        // request. A failure without an exception still proceeds to log in.
	        if (serverInfo.Failed)
	        {
		        if (serverInfo.Exception != null)
			        throw serverInfo.Exception;
	        }

	        // The caller's parameters object is modified in place with the local machine and
	        // Windows user names, so it must not be null.
	        parameters.LocalMachineName = EnvironmentUtils.MachineName;
	        parameters.LocalUserName = SecurityManager.CurrentWindowsUserName;

            var dataEntity = ExecuteServer<LoginEntity>(() => RDMSHttpClient.Login(userName, parameters));

            if (dataEntity?.Data != null)
            {
                var loginInfo = ToRDMSLogin(dataEntity.Data);

                // Two-factor-pending and password-expiring logins still count as successful
                // sessions here.
                _loginSuccess = loginInfo.Result == ServerLoginResult.Success
                                || loginInfo.Result == ServerLoginResult.TwoFactorAuthenticationRequire
                                || loginInfo.Result == ServerLoginResult.PasswordExpirationApproaching;

                // Called for every login outcome, successful ones included.
                LogError(loginInfo);
                return loginInfo;
            }

            _loginSuccess = false;
            // No login data at all is reported as Unknow rather than null, so callers always get
            // an object.
            return new RDMSLoginInfo { Result = ServerLoginResult.Unknow };
        }

	    public void LogOff()
	    {
		    if (RDMSHttpClient == null)
			    return;

		    // The Azure sign-out runs first. If it throws, the server LogOut is skipped, and the
		    // exception is only logged at debug level.
		    try
		    {
			    AzureAuthManager.LogOut();
			    RDMSHttpClient.LogOut();
		    }
		    catch (Exception e)
		    {
			    LogManager.LogDebug(e);
		    }
	    }
	}
}
