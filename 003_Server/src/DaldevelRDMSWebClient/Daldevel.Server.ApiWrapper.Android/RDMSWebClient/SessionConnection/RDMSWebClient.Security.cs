/*
 * Wraps the server's security API: users, roles, security groups, repositories, subscriptions,
 * roaming settings and two-factor authentication. User passwords and validation secret keys are
 * session-encrypted before they are sent. Login passwords go through EncryptPassword on a cloned
 * parameter set. Two-factor info and the encrypted two-factor settings are session-decrypted after
 * they arrive. Many save calls wrap one entity in an array or in a hand-built JSON object, and its
 * property names form the request contract.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public BaseResultEntity AddUser(UserEntity user, string password)
		{
			// Writes the plain password into the caller's entity, and EncryptUserFields then
			// replaces it in place with the session-encrypted form. After the call,
			// user.UserAccount.Password holds ciphertext rather than the argument.
			user.UserAccount.Password = password;

			this.EncryptUserFields(user);

			// Adding a user is a PUT to the add route, with the encrypted entity as the body.
			return this.PutRequest<UserEntity>("/security/user/add", user);
		}

		public BaseResultEntity DeleteGroupInfo(Guid groupInfoId)
		{
			return DeleteRequest(string.Format("/security/groupinfo/delete/{0}", groupInfoId));
		}

		public BaseResultEntity DeleteGroupInfoHistory(int historyID)
		{
			return DeleteRequest(string.Format("/security/groupInfo/history/delete/{0}", historyID));
		}

		public BaseResultEntity DeleteRepository(Guid repositoryId, Guid? newRepositoryID)
		{
			string path = string.Format("/security/repositories/{0}", repositoryId);
			// A replacement repository id is appended as an extra segment, so ids A and B give
			// "/security/repositories/A/B". A null replacement sends only
			// "/security/repositories/A".
			if (newRepositoryID != null)
			{
				path += "/" + newRepositoryID.ToString();
			}

			return DeleteRequest(path);
		}

		public BaseResultEntity DeleteRoleInfo(Guid roleInfoId)
		{
			return DeleteRequest(string.Format("/security/roleinfo/delete/{0}", roleInfoId));
		}

		public BaseResultEntity DeleteUserInfo(Guid userInfoId)
		{
			return DeleteRequest(string.Format("/security/userinfo/delete/{0}", userInfoId));
		}

		public BaseResultEntity DeleteUserInfoHistory(int historyID)
		{
			return DeleteRequest(string.Format("/security/userinfo/history/delete/{0}", historyID));
		}

		public BaseResultEntity DeleteUserRoamingSetting(Guid settingID)
		{
			return DeleteRequest(string.Format("/security/users/roaming-settings/{0}", settingID));
		}

		public InfoDataEntity<string[]> GenerateAlternateBackupCodes()
		{
			return GetInfoDataRequest<string[]>("/security/2fa/generate-alternate-backup-codes");
		}

		public InfoDataEntity<AuthAnvilSettingsEntity> GetAuthAnvilSettings()
		{
			return GetInfoDataRequest<AuthAnvilSettingsEntity>("/security/authanvilsettings");
		}

		public InfoDataEntity<string> GetConnectionOverridesHash()
		{
			return GetInfoDataRequest<string>("/security/connectionoverrides/hash");
		}

		public InfoDataEntity<UserEntity> GetCurrentUser(LoginParameters parameters)
		{
			// Clones the parameters so the caller's Password survives. Only the copy is rewritten
			// by EncryptPassword, which moves the password into SafePassword and adds
			// SafeSessionKey when a server key exists.
			var sanitizedParameters = (LoginParameters)parameters.Clone();
			this.EncryptPassword(sanitizedParameters);

			var request = new JObject();
			// The rewritten copy is nested under the "RDMOLoginParameters" key of the body.
			request.Add("RDMOLoginParameters", JObject.FromObject(sanitizedParameters));

			return this.GetInfoDataFromBodyRequest<JObject, UserEntity>("/security/currentuser", request);
		}

		public InfoMultipleDataEntity<DuoDevice> GetDuoDevices(string username)
		{
			return this.GetInfoMultipleDataRequest<DuoDevice>(string.Format("/security/duodevices/{0}", username));
		}

		public InfoMultipleDataEntity<DuoDevice> GetDuoDevicesFromBody(string username)
		{
			// Returns the same device list as GetDuoDevices, but the username travels in the body
			// rather than in the path, so it needs no escaping.
			return this.GetInfoMultipleFromBodyDataRequest<string, DuoDevice>("/security/duodevices", username);
		}

		public InfoMultipleDataEntity<DuoDevice> GetDuoLoginDevices(string userId)
		{
			return this.GetInfoMultipleDataRequest<DuoDevice>(string.Format("/2fa/duo-devices/{0}", userId));
		}

		public InfoDataEntity<DuoSettingsEntity> GetDuoSettings(bool supportsEncryption)
		{
			InfoDataEntity<DuoSettingsEntity> duoSettings;

			// On the encrypted route the four sensitive fields arrive session-encrypted, and
			// DecryptSensitiveData restores them in place, so Data must be non-null there. The
			// plain route returns the fields as received.
			if (supportsEncryption)
			{
				duoSettings = GetInfoDataRequest<DuoSettingsEntity>("/security/duosettingsencrypted");
				this.DecryptSensitiveData(duoSettings.Data);
			}
			else
			{
				duoSettings = GetInfoDataRequest<DuoSettingsEntity>("/security/duosettings");
			}

			return duoSettings;
		}

		public InfoDataEntity<TwoFactorInfo> GetEncrypted2FAInfo(Guid userID)
		{
			var result = GetInfoDataRequest<byte[]>(string.Format("/2fa/{0}", userID));

			// Any non-success result is passed through by wrapping the byte-array result in a
			// TwoFactorInfo-typed entity.
			if (result.Result != SaveResult.Success)
			{
				return new InfoDataEntity<RemoteDesktopManager.Business.TwoFactorInfo>(result);
			}

			// Decrypts the bytes with the session and deserializes them. A null or differently
			// typed object makes the as-cast return null, which is reported as
			// SaveResult.Exception.
			TwoFactorInfo info = RemoteDesktopManager.Managers.SerializationManager.LoadObjectFromBytes(this.SessionDecrypt(result.Data), typeof(TwoFactorInfo)) as TwoFactorInfo;

			if (info == null)
			{
				return new InfoDataEntity<TwoFactorInfo>(SaveResult.Exception);
			}

			return new InfoDataEntity<TwoFactorInfo>(info);
		}

		public InfoDataEntity<bool> GetForcePublicIPValidation()
		{
			return GetInfoDataRequest<bool>("/security/forcepublicipvalidation");
		}

		public InfoMultipleDataEntity<GroupInfoHistoryEntity> GetGroupInfoHistories(Guid groupInfoID)
		{
			return GetInfoMultipleDataRequest<GroupInfoHistoryEntity>(string.Format("/security/groupinfo/history/all/{0}", groupInfoID));
		}

		public InfoDataEntity<string> GetGroupInfoHistoryData(int historyID)
		{
			return GetInfoDataRequest<string>(string.Format("/security/groupinfo/history/data/{0}", historyID));
		}

		public InfoMultipleDataEntity<GroupInfoEntity> GetGroupInfos()
		{
			return GetInfoMultipleDataRequest<GroupInfoEntity>("/security/groupinfos");
		}

		public InfoMultipleDataEntity<GroupInfoEntity> GetGroupInfos(Guid userInfoId)
		{
			return GetInfoMultipleDataRequest<GroupInfoEntity>(string.Format("/security/groupinfos/{0}", userInfoId));
		}

		public InfoMultipleDataEntity<RepositoryEntity> GetRepositories()
		{
			return GetInfoMultipleDataRequest<RepositoryEntity>("/security/repositories");
		}

		public InfoDataEntity<RepositoryEntity> GetRepository(Guid repositoryID)
		{
			return GetInfoDataRequest<RepositoryEntity>(string.Format("/security/repositories/{0}", repositoryID));
		}

		public InfoMultipleDataEntity<RoleAssignment> GetRoleAssignments(Guid roleId)
		{
			return GetInfoMultipleDataRequest<RoleAssignment>(string.Format("/security/roles/{0}/users", roleId));
		}

		public InfoMultipleDataEntity<RoleEntity> GetRoles()
		{
			return GetInfoMultipleDataRequest<RoleEntity>("/security/roles");
		}

		public InfoMultipleDataEntity<SecurityGroupAssignment> GetSecurityGroupAssignments(Guid securityGroupId)
		{
			return GetInfoMultipleDataRequest<SecurityGroupAssignment>(string.Format("/security/groupinfo/{0}/users", securityGroupId));
		}

		public InfoMultipleDataEntity<SubscriptionEntity> GetSubscriptions(Guid userId)
		{
			// The data is fetched as SubscriptionModel and converted to entities with the shared
			// serializer settings. Null Data yields null entities, while the result status is
			// still taken from modelResult.
			var modelResult = GetInfoMultipleDataRequest<SubscriptionModel>(string.Format("/security/subscriptions/{0}", userId));
			SubscriptionEntity[] entities = null;

			if (modelResult.Data != null)
			{
				entities = modelResult.Data.Select(s => SubscriptionModel.ToEntity(s, RestClient.JsonSerializerSettings)).ToArray();
			}

			return new InfoMultipleDataEntity<SubscriptionEntity>(entities, modelResult);
		}

		public InfoDataEntity<int> GetTwoFactorEmailInterval()
		{
			return GetInfoDataRequest<int>("/security/gettwofactoremailinterval");
		}

		public InfoMultipleDataEntity<TwoFactorAuthenticationType> GetTwoFactorSupportedType()
		{
			return GetInfoMultipleDataRequest<TwoFactorAuthenticationType>("/security/twofactorsupportedtype");
		}

		public InfoDataEntity<UserEntity> GetUser(Guid userId)
		{
			return GetInfoDataRequest<UserEntity>(string.Format("/security/user/{0}", userId));
		}

		public InfoMultipleDataEntity<Guid> GetUserGroupInfos(Guid userInfoId)
		{
			// Returns only the ids of the user's groups, whereas GetGroupInfos(Guid) returns full
			// group entities.
			return GetInfoMultipleDataRequest<Guid>(string.Format("/security/usergroupinfos/{0}", userInfoId));
		}

		public InfoMultipleDataEntity<UserInfoHistoryEntity> GetUserInfoHistories(Guid userInfoID)
		{
			return GetInfoMultipleDataRequest<UserInfoHistoryEntity>(string.Format("/security/userinfo/history/all/{0}", userInfoID));
		}

		public InfoDataEntity<string> GetUserInfoHistoryData(int historyID)
		{
			return GetInfoDataRequest<string>(string.Format("/security/userinfo/history/data/{0}", historyID));
		}

		public InfoDataEntity<Server.Models.UserRoamingSettingModel> GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
		{
			var jParameters = new JObject();
			// The setting type is sent by its enum member name, not its numeric value; the setting
			// type and cache id go in a body rather than a query.
			jParameters.Add("settingType", settingType.ToString());
			jParameters.Add("cacheId", cacheId);

			return this.GetInfoDataFromBodyRequest<JObject, Server.Models.UserRoamingSettingModel>("security/users/roaming-settings", jParameters);
		}

		public InfoMultipleDataEntity<UserEntity> GetUsers()
		{
			return GetInfoMultipleDataRequest<UserEntity>("/security/users");
		}

		public InfoMultipleDataEntity<UserListItem> GetUsersList()
		{
			return GetInfoMultipleDataRequest<UserListItem>("/security/users/list");
		}

		public InfoMultipleDataEntity<string> GetUsersLocked()
		{
			return GetInfoMultipleDataRequest<string>("/security/userslocked");
		}

		public InfoMultipleDataEntity<Guid> GetUsersWithSubscription()
		{
			return GetInfoMultipleDataRequest<Guid>("/security/subscriptions/HasSubscription");
		}

		public InfoMultipleDataEntity<UserInfoTemplate> GetUserTemplates()
		{
			return GetInfoMultipleDataRequest<UserInfoTemplate>("/security/users/templates");
		}

		public InfoDataEntity<bool> IsRepositoryEmpty(Guid repositoryID)
		{
			return this.GetInfoDataRequest<bool>(string.Format("/security/repositories/{0}/isempty", repositoryID));
		}

		public InfoDataEntity<bool> SafeNetValidation(string accountName, string passCode)
		{
			var jParameters = new JObject();
			jParameters.Add("accountName", accountName);
			// Sends the account name and passcode as a body and returns the validation verdict as
			// a bool in Data.
			jParameters.Add("passcode", passCode);

			return this.GetInfoDataFromBodyRequest<JObject, bool>("/security/safenetvalidation", jParameters);
		}

		public BaseResultEntity SaveGroupInfo(string oldName, GroupInfoEntity groupInfo)
		{
			var savedModel = new JObject();
			// OldName is sent next to the full group object, which goes under GroupInfo.
			savedModel.Add("OldName", oldName);
			savedModel.Add("GroupInfo", JObject.FromObject(groupInfo));

			return this.PutRequest<JObject>("/security/groupinfo/save", savedModel);
		}

		public BaseResultEntity SaveRepository(RepositoryEntity repository)
		{
			return this.PutRequest<RepositoryEntity>("/security/repositories", repository);
		}

		public BaseResultEntity SaveRole(RoleEntity role, SaveRoleElement saveElement)
		{
			// RoleSaveModel holds an array, so the single role is wrapped in a one-element array
			// together with the element to save.
			RoleSaveModel model = new RoleSaveModel
			{
				Roles = new RoleEntity[] { role },
				SavedElement = saveElement
			};

			return this.PutRequest<RoleSaveModel>("security/roles", model);
		}

		public BaseResultEntity SaveRoleAssignments(Guid roleId, RoleAssignment[] assignments)
		{
			// Replaces the role's user assignments with the given array through a PUT to the route
			// GetRoleAssignments reads.
			return this.PutRequest<RoleAssignment[]>(string.Format("/security/roles/{0}/users", roleId), assignments);
		}

		public BaseResultEntity SaveSecurityGroupAssignments(Guid securityGroupId, SecurityGroupAssignment[] assignments)
		{
			// Same pattern as SaveRoleAssignments, applied to a security group's users route.
			return this.PutRequest<SecurityGroupAssignment[]>(string.Format("/security/groupinfo/{0}/users", securityGroupId), assignments);
		}

		public InfoMultipleDataEntity<SaveInfoItem> SaveSubscriptions(SubscriptionEntity[] subscriptions)
		{
			SubscriptionModel[] models = null;

			if (subscriptions != null)
			{
				// Each entity becomes a SubscriptionModel using the shared serializer settings,
				// and the models are sent as a "Subscriptions" array.
				models = subscriptions
					.Select(s => SubscriptionModel.FromEntity(s, RestClient.JsonSerializerSettings))
					.ToArray();
			}

			JObject savedModel = new JObject();
			savedModel.Add("Subscriptions", JArray.FromObject(models));

			return this.PutInfoMultipleFromBodyDataRequest<JObject, SaveInfoItem>("/security/subscriptions/save", savedModel);
		}

		public BaseResultEntity SaveTwoFactorInfo(TwoFactorInfo twoFactorInfo)
		{
			// Forwards with a null user id, so the body leaves out UserSecurityEntityID.
			return this.SaveTwoFactorInfo(null, twoFactorInfo);
		}

		public BaseResultEntity SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo)
		{
			// Serializes the info, session-encrypts the bytes and sends them under
			// "safeTwoFactorInfo"; Newtonsoft writes a byte array as a Base64 string.
			byte[] twoFactorInfoBytes = RemoteDesktopManager.Managers.SerializationManager.SaveObjectToBytes(twoFactorInfo);
			byte[] encryptedTwoFactorInfoBytes = this.SessionEncrypt(twoFactorInfoBytes);

			JObject saveModel;

			// A null, empty or whitespace id leaves UserSecurityEntityID out of the body;
			// otherwise both keys are sent.
			if (string.IsNullOrWhiteSpace(userSecurityEntityID))
			{
				saveModel = new JObject();
				saveModel.Add("safeTwoFactorInfo", encryptedTwoFactorInfoBytes);
			}
			else
			{
				saveModel = new JObject();
				saveModel.Add("UserSecurityEntityID", userSecurityEntityID);
				saveModel.Add("safeTwoFactorInfo", encryptedTwoFactorInfoBytes);
			}

			return this.PutRequest<JObject>("/security/twofactor/save", saveModel);
		}

		public BaseResultEntity SaveUser(UserEntity user, SaveUserElement saveElement)
		{
			// Encrypts the password on the caller's entity in place, then wraps the entity as the
			// single element of UserSaveModel.
			this.EncryptUserFields(user);

			UserSaveModel model = new UserSaveModel
			{
				UserEntity = new UserEntity[] { user },
				SavedElement = saveElement
			};

			return this.PutRequest<UserSaveModel>("/security/users", model);
		}

		public BaseResultEntity SaveUserRoamingSetting(Server.Models.UserRoamingSettingModel roamingSetting)
		{
			return this.PutRequest<Server.Models.UserRoamingSettingModel>("security/users/roaming-settings/save", roamingSetting);
		}

		public BaseResultEntity SaveUserSettings(string xml)
		{
			// Sends the settings XML text as the PUT body.
			return this.PutRequest<string>("security/usersettings/", xml);
		}

		public BaseResultEntity SendValidationCodeEmail()
		{
			// The null argument resolves to the private ValidationCodeParameters overload, so the
			// request is posted with a null body.
			return SendValidationCodeEmail(null);
		}

		public BaseResultEntity SendValidationCodeEmail(string receipient, string secretKey)
		{
			return SendValidationCodeEmail(Guid.Empty, receipient, secretKey);
		}

		public BaseResultEntity SendValidationCodeEmail(Guid userID, string receipient, string secretKey)
		{
			// The secret key is session-encrypted, while the recipient and user id are sent as
			// given.
			var parameters = new ValidationCodeParameters
			{
				Receipient = receipient,
				SecretKey = SessionEncrypt(secretKey),
				UserID = userID
			};

			return this.SendValidationCodeEmail(parameters);
		}

		public InfoDataEntity<RemoteDesktopManager.Business.Twilio.Model.Message> SendValidationCodeSms()
		{
			// Follows the same null-body path as the parameterless email overload, through the
			// private SMS overload.
			return this.SendValidationCodeSms(null);
		}

		public InfoDataEntity<RemoteDesktopManager.Business.Twilio.Model.Message> SendValidationCodeSms(string receipient, string secretKey)
		{
			return this.SendValidationCodeSms(Guid.Empty, receipient, secretKey);
		}

		public InfoDataEntity<RemoteDesktopManager.Business.Twilio.Model.Message> SendValidationCodeSms(Guid userID, string receipient, string secretKey)
		{
			var parameters = new ValidationCodeParameters
			{
				Receipient = receipient,
				SecretKey = SessionEncrypt(secretKey),
				UserID = userID
			};

			return this.SendValidationCodeSms(parameters);
		}

		public BaseResultEntity SetResetTwoFactor(string userID, bool resetTwoFactor)
		{
			// Posts the user id as a string and the reset flag as a JSON boolean.
			JObject model = new JObject();
			model.Add("UserID", userID);
			model.Add("ResetTwoFactor", resetTwoFactor);
			return this.PostRequest<JObject>("/security/twofactor/reset", model);
		}

		public InfoMultipleDataEntity<ServerUserType> SupportedServerUserTypes()
		{
			return this.GetInfoMultipleDataRequest<ServerUserType>("/security/supportedserverusertypes");
		}

		public BaseResultEntity UnlockUsers(string[] users)
		{
			JObject jUsers = new JObject();
			// The names are sent as a JSON array under "Users".
			jUsers.Add("Users", JArray.FromObject(users));

			return this.PutRequest<JObject>("/security/unlockusers", jUsers);
		}

		public BaseResultEntity UpdateUserName(UserEntity user)
		{
			return this.PutRequest<UserEntity>("/security/user/rename", user);
		}

		private void EncryptUserFields(UserEntity user)
		{
			// Replaces the plain password with its session-encrypted form, which changes the
			// caller's entity.
			user.UserAccount.Password = this.SessionEncrypt(user.UserAccount.Password);
		}

		private BaseResultEntity SendValidationCodeEmail(ValidationCodeParameters parameters)
		{
			return this.PostRequest<ValidationCodeParameters>("2fa/send-validation-code-email", parameters);
		}

		private InfoDataEntity<RemoteDesktopManager.Business.Twilio.Model.Message> SendValidationCodeSms(ValidationCodeParameters parameters)
		{
			// Unlike the email variant, this call returns a message model in Data rather than only
			// a status.
			return this.GetInfoDataFromBodyRequest<ValidationCodeParameters, RemoteDesktopManager.Business.Twilio.Model.Message>("2fa/send-validation-code-sms", parameters);
		}
	}
}
