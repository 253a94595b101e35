/*
 * Supplies the security operations of a server-backed connection data source. Almost every member
 * forwards to the Client of the parent RDMSConnectionDataSource and turns the server's
 * BaseResultEntity into a bool or a SaveDataRowResult. Capability flags are either fixed, gated on
 * a minimum server version, or read from ServerInfo. Several operations fall back to the base
 * class when ServerInfo says the server lacks a feature. Each instance keeps three pieces of
 * state: a two-factor cache keyed by user id string, a three-second cache of supported server user
 * types, and a flag that stops asking the server for the connection overrides hash once that call
 * has failed. Offline mode short-circuits several server calls and relies on a password check
 * against the hash and user name held by the data source's OfflineEngine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class RDMSSecuritySubDataSource : SecuritySubDataSource
    {
        /// <summary>
        /// Number of times PromptOfflineCredentials shows the login dialog before it gives up. With
        /// 3, a user who types a wrong password three times in a row gets false.
        /// </summary>
        private const int MaxOfflineLoginAttempts = 3;

        public RDMSSecuritySubDataSource()
        {
            // Keys are produced by Guid.ToString in GetTwoFactorInfo. The OrdinalIgnoreCase
            // comparer makes a lookup match whatever the casing of the hex letters.
            cachedUserTwoFactorInfos = new Dictionary<string, TwoFactorInfo>(StringComparer.OrdinalIgnoreCase);
            // Starts out true, so GetConnectionOverridesHash asks the server until the first
            // exception clears this flag.
            tryGetConnectionOverridesHash = true;
        }

        /// <summary>
        /// Shows the login dialog with the offline user name filled in and checks what was typed
        /// against the offline hash. It returns true on the first match. It returns false at once
        /// for an empty user name or a cancel, and after MaxOfflineLoginAttempts wrong entries.
        /// </summary>
        internal bool PromptOfflineCredentials(string offlineUser, bool silent = false)
        {
            if (string.IsNullOrEmpty(offlineUser))
                return false;

            for (int attempt = 0; attempt < MaxOfflineLoginAttempts; attempt++)
            {
                // The dialog opens with an empty password. The user name returned by the dialog,
                // not offlineUser, is what ValidateOfflineHash compares, so an edited name must
                // still equal the stored offline user name.
                IRDMSLoginResult rdmsLoginResult = UIService.ShowRDMSLogin(offlineUser, string.Empty, false, true, false, false);
                // A cancel ends the loop immediately instead of counting as one of the failed
                // attempts.
                if (rdmsLoginResult.Canceled)
                    return false;

                // Each attempt hashes the entered password afresh. Nothing from an earlier attempt
                // is reused.
                if (this.ValidateOfflineHash(rdmsLoginResult.Password, rdmsLoginResult.UserName))
                    return true;
            }
            return false;
        }


        #region Properties
        /// <summary>
        /// Filled by GetTwoFactorInfo and emptied only by ResetCachedUserTwoFactorInfo, so entries
        /// stay until that reset. Failed lookups are not stored, so they are retried on the next
        /// call.
        /// </summary>
        private readonly Dictionary<string, TwoFactorInfo> cachedUserTwoFactorInfos;

        /// <summary>
        /// Array from the last server query made by SupportedServerUserTypes. It stays null until
        /// the first call, which forces a fetch.
        /// </summary>
        private ServerUserType[] cachedSupportedServerUserTypes;

        /// <summary>
        /// UTC time of that query. With the three-second window, a fetch at 7.5 s is reused by a
        /// call at 10.0 s, and a call at 10.5 s fetches again.
        /// </summary>
        private DateTime cacheSupportedServerUserTypesTimeStamp;

        /// <summary>
        /// Once cleared after a server exception, it is never set back to true anywhere in this
        /// class. The base implementation is then used for the rest of this instance's life.
        /// </summary>
        private bool tryGetConnectionOverridesHash;

        public override string ConnectionProtocol
        {
            get
            {
                try
                {
                    return new Uri(DataSource.Server).Scheme.ToUpper();
                }
                catch
                {
                }
                return string.Empty;
            }
        }

        public override string CurrentLoggedUserName => DataSource.LoggedUserName;

        /// <summary>
        /// The null-conditional check keeps a missing data source or server info from throwing. A
        /// non-empty domain name in the server info is what enables directory roles.
        /// </summary>
        public override bool IsActiveDirectoryRoleSupported => DataSource?.ServerInfo != null && !string.IsNullOrEmpty(DataSource.ServerInfo.DomainName);

        public override bool IsAdministratorChangePasswordAllowed
        {
            get
            {
                // Goes through the three-second cache, so reading this property repeatedly does
                // not query the server each time.
                ServerUserType[] serverUserTypes = SupportedServerUserTypes();
                // Administrator password changes are allowed when the server supports embedded
                // users or directory users. Any other set of user types gives false.
                return serverUserTypes.Contains(ServerUserType.EmbeddedRDMS) || serverUserTypes.Contains(ServerUserType.ActiveDirectory);
            }
        }

        public override bool IsAllowShortcutSupported => DataSource.IsSupportedSinceVersion("7.5", true);

        public override bool IsChangePasswordAllowed
        {
            get
            {
                // Checked first, so offline mode never reaches GetUser or the security manager's
                // policy.
                if (OfflineManager.IsOffline)
                    return false;

                if (!SecurityManager.IsChangePasswordAllowed)
                    return false;

                // A null user, meaning no data source or no login info, refuses the change.
                UserEntity user = GetUser();

                if (user == null)
                    return false;

                // Embedded users may change their password, except the account whose name equals
                // "rdmadmin" after ToLower, so "RdmAdmin" is refused too. All other user types get
                // true.
                if (user.UserSecurity.ServerUserType == ServerUserType.EmbeddedRDMS)
                    return user.UserSecurity.Name.ToLower() != "rdmadmin";

                return true;
            }
        }

        public override bool IsConnectionUserOverrideSupported => true;

        public override bool IsContentEncryptionSupported => true;

        public override bool IsCreateDatabaseLoginSupported => true;

        public override bool IsCustomRoleSupported => true;

        public override bool IsCustomUserPasswordPolicySupported => DataSource.IsSupportedSinceVersion("7.6", true);

        public override bool IsDatabaseAdministrator
        {
            get
            {
                // Offline there is no logged-in server user, so administrator rights are denied
                // before GetUser is called.
                if (OfflineManager.IsOffline)
                    return false;

                UserEntity user = GetUser();

                if (user == null)
                    return false;

                // Database administrator here means owner of the user account, the same test used
                // by IsSystemAdministrator.
                return user.UserAccount.IsOwner;
            }
        }

        public override bool IsDefaultTagsSupported => DataSource.IsSupportedSinceVersion("7.5", true);

        public override bool IsDisableUserSupported => true;

        public override bool IsEditMyAccountInfoSupported => true;

        public override bool IsEmailNotificationSupported => false;

        public override bool IsForcePublicIPValidationSupported => true;

        public override bool IsGetRepositoryNameSupported => true;

        public override bool IsHasAccessSupported => DataSource.IsSupportedSinceVersion("9.3", true);

        /// <summary>
        /// Comes straight from a flag reported by the server, not from a version check.
        /// </summary>
        public override bool IsLoginEmailSupported => DataSource.ServerInfo.LoginEmailEnabled;

        public override bool IsOfflinePasswordValidationSupported => true;

        public override bool IsOfflineTwoFactorSupported => false;

        public override bool IsPasswordPwnedUsageRequiredSupported => DataSource.IsSupportedSinceVersion("7.5", true);

        public override bool IsPrivateVaultDatabaseSupported
        {
            get
            {
                // Offline, a private vault is assumed to be available. Online, it requires the
                // login info to be loaded.
                if (OfflineManager.IsOffline)
                    return true;

                return DataSource.LoginInfo != null;
            }
        }

        public override bool IsRepositoryNotificationSupported => DataSource.IsSupportedSinceVersion("9.3", true);

        public override bool IsRepositorySupported => true;

        public override bool IsRepositorySwitchSupported => DataSource.IsSupportedSinceVersion("9.3", true);

        public override bool IsSecurityHistorySupported => true;

        public override bool IsSupported => true;

        public override bool IsSystemAdministrator
        {
            get
            {
                if (OfflineManager.IsOffline)
                    return false;

                UserEntity user = GetUser();

                if (user == null)
                    return false;

                // Same owner test as IsDatabaseAdministrator, and it also returns false offline or
                // without a user.
                return user.UserAccount.IsOwner;
            }
        }

        public override bool IsTransferRepositorySupported => DataSource.IsSupportedSinceVersion("8.1", true);

        public override bool IsTwoFactorServerSideSupported => true;

        public override bool IsTwoFactorSupported => true;

        public override bool IsUnlockUsersSupported => true;

        /// <summary>
        /// Follows IsUserProfileSupported, which is fixed at true here.
        /// </summary>
        public override bool IsUserAccountSupported => IsUserProfileSupported;

        public override bool IsUserEmailInviteSupported => true;

        /// <summary>
        /// Another capability reported directly by the server info rather than derived from the
        /// version.
        /// </summary>
        public override bool IsUserLicenceTypeModeSupported => DataSource.ServerInfo.SupportsUserLicenceTypeMode;

        public override bool IsUserMustChangePasswordAtNextLogonSupported => true;

        public override bool IsUserProfileJobTitleSupported => true;

        public override bool IsUserProfileSupported => true;

        public override bool IsUserRenameSupported => true;

        public override bool IsUserRoleSupported => true;

        public override bool IsUserTemplateSupported => true;

        public override bool IsWindowsAuthenticationSupported => true;

        public override string OfflinePasswordValidationWarning => Properties.UIResources.lblPromptForCredentialsOfflineWarningDPS;

        /// <summary>
        /// The `as` cast gives null when the parent is a different data source type. GetUser,
        /// GetUserLicenseType, SetCachedUserOverrides and the SecureString ChangePassword check for
        /// that. The other members use it directly.
        /// </summary>
        protected RDMSConnectionDataSource DataSource => base.Parent as RDMSConnectionDataSource;
        #endregion


        /// <summary>
        /// Changes the password with a change-password id and no old password. After a server
        /// success, the parent data source's cached password is refreshed so later reconnections
        /// use the new one. Offline or on any non-success result it returns false and nothing local
        /// changes.
        /// </summary>
        public bool ChangePassword(Guid changePasswordID, string newPassword)
        {
            if (OfflineManager.IsOffline)
                return false;

            if (DataSource.Client.ChangePassword(changePasswordID, newPassword).Result == BaseResultEntity.ResultResponse.Success)
            {
                // The refresh only happens when an entry in DataSourceManager.DataSources has the
                // parent's ID. The update is applied to base.Parent itself, and true is returned
                // even if no entry matched.
                foreach (BaseConnectionDataSource connectionDataSource in DataSourceManager.DataSources)
                {
                    if (connectionDataSource.ID == base.Parent.ID)
                    {
                        if (base.Parent is RDMSConnectionDataSource rdmsConnectionDataSource)
                        {
                            rdmsConnectionDataSource.SetCachePassword(newPassword);
                            // A data source that prompts for its password every time keeps the new
                            // password only in the cache, not in Password.
                            if (!rdmsConnectionDataSource.PromptForPassword)
                                rdmsConnectionDataSource.Password = newPassword;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false, with message null, when offline, when the data source is missing, when
        /// the old password fails the local ValidateOldPassword check, or when the server rejects
        /// the change. The old password is checked before any server call. message is null on every
        /// path.
        /// </summary>
        public override bool ChangePassword(UserEntity userEntity, System.Security.SecureString oldPassword, System.Security.SecureString newPassword, out string message)
        {
            message = null;

            if (OfflineManager.IsOffline)
                return false;

            RDMSConnectionDataSource dataSource = DataSource;
            if (dataSource == null)
                return false;

            if (!DataSource.ValidateOldPassword(oldPassword))
                return false;

            // Both secure strings are turned into plain strings for the client call and are
            // converted again for each use below.
            if (DataSource.Client.ChangePassword(StringUtils.FromSecureString(oldPassword), StringUtils.FromSecureString(newPassword)).Result == BaseResultEntity.ResultResponse.Success)
            {
                foreach (BaseConnectionDataSource connectionDataSource in DataSourceManager.DataSources)
                {
                    if (connectionDataSource.ID == base.Parent.ID)
                    {
                        if (base.Parent is RDMSConnectionDataSource rdmsConnectionDataSource)
                        {
                            // Same cache and stored-password refresh as the change-password-id
                            // overload.
                            rdmsConnectionDataSource.SetCachePassword(StringUtils.FromSecureString(newPassword));
                            if (!rdmsConnectionDataSource.PromptForPassword)
                                rdmsConnectionDataSource.Password = StringUtils.FromSecureString(newPassword);
                        }
                    }
                }
                return true;
            }
    
            return false;
        }
        
        public override bool DeleteGroupInfo(Guid groupInfoId)
        {
            // Like the other delete methods below, only ResultResponse.Success gives true.
            // Exceptions from the client call are not caught.
            return DataSource.Client.DeleteGroupInfo(groupInfoId).Result == BaseResultEntity.ResultResponse.Success;
        }

        public override bool DeleteGroupInfoHistory(int historyID)
        {
            return DataSource.Client.DeleteGroupInfoHistory(historyID).Result == BaseResultEntity.ResultResponse.Success;
        }

        public override bool DeleteRepository(Guid repositoryId, Guid? newRepositoryID)
        {
            return DataSource.Client.DeleteRepository(repositoryId, newRepositoryID).Result == BaseResultEntity.ResultResponse.Success;
        }

        public override bool DeleteRole(RoleEntity role)
        {
            // Roles are deleted by the id of their UserAccount, while DeleteUser uses the
            // UserSecurity id.
            return DataSource.Client.DeleteRoleInfo(role.UserAccount.ID).Result == BaseResultEntity.ResultResponse.Success;
        }

        public override bool DeleteUser(UserEntity user)
        {
            return DataSource.Client.DeleteUserInfo(user.UserSecurity.ID).Result == BaseResultEntity.ResultResponse.Success;
        }

        public override bool DeleteUserInfoHistory(int historyID)
        {
            return DataSource.Client.DeleteUserInfoHistory(historyID).Result == BaseResultEntity.ResultResponse.Success;
        }

        public override bool ForcePublicIPValidation()
        {
            // Offline, or when the feature is unsupported, it answers false without asking the
            // server.
            if (OfflineManager.IsOffline)
                return false;

            if (!IsForcePublicIPValidationSupported)
                return false;

            try
            {
                return DataSource.Client.GetForcePublicIPValidation();
            }
            catch (Exception exception)
            {
                // Every other exception is swallowed and gives false. A user-cancelled connection
                // is rethrown so the caller's operation is aborted instead of reading as "not
                // forced".
                if (ErrorManager.IsException<UserCancelConnectionException>(exception))
                    throw;
            }
            return false;
        }

        public override string GetConnectionOverridesHash()
        {
            if (!tryGetConnectionOverridesHash)
                return base.GetConnectionOverridesHash();

            try
            {
                // Once this call throws, the flag makes every later call skip it and use the base
                // implementation.
                return DataSource.Client.GetConnectionOverridesHash();
            }
            catch
            {
                tryGetConnectionOverridesHash = false;
                return base.GetConnectionOverridesHash();
            }
        }

        public override GroupInfoHistoryEntity[] GetGroupInfoHistories(Guid groupInfoID)
        {
            return DataSource.Client.GetGroupInfoHistories(groupInfoID);
        }

        public override string GetGroupInfoHistoryData(int historyID)
        {
            return DataSource.Client.GetGroupInfoHistoryData(historyID);
        }

        public override GroupInfoEntity[] GetGroupInfos(Guid userInfoId)
        {
            return DataSource.Client.GetGroupInfosByUserInfoId(userInfoId);
        }

        public override GroupInfoEntity[] GetGroupInfos()
        {
            return DataSource.Client.GetGroupInfos();
        }

        public override string GetPrivateConnectionCacheID()
        {
            return DataSource.Client.GetPersonalConnectionCacheID();
        }

        public override string GetPrivateConnections()
        {
            return DataSource.Client.GetPersonalConnections();
        }

        public override RepositoryEntity[] GetRepositories(bool includeDefault = false)
        {
            RepositoryEntity[] repositories = DataSource.Client.GetRepositories();
            // Database version 1829 is the threshold. At or above it, the server list is treated
            // as containing the default repository, which is removed unless includeDefault is set.
            // Below it, a default entry is appended when includeDefault is set. For example,
            // version 1830 without includeDefault filters the list, version 1800 with
            // includeDefault adds the entry, and the other two cases return the server list
            // unchanged.
            if (DataSource.ServerInfo.DatabaseVersion >= 1829)
            {
                if (!includeDefault)
                    return repositories.Where(cur => cur.ID != ConnectionDefinitionManager.DefaultRepositoryID).ToArray();
            }
            else if (includeDefault)
            {
                List<RepositoryEntity> repositoryEntityList = repositories.ToList();
                // The added entry uses the default repository ID, the localized default name,
                // DateTime.MinValue dates and placeholder modifier names.
                repositoryEntityList.Add(new RepositoryEntity()
                {
                    ID = ConnectionDefinitionManager.DefaultRepositoryID,
                    Name = Properties.UIResources.lblDefault,
                    CreationDate = DateTime.MinValue,
                    ModifiedDate = DateTime.MinValue,
                    ModifiedLoggedUserName = "ModifiedLoggedUserName",
                    ModifiedUserName = "ModifiedUserName"
                });
                return repositoryEntityList.ToArray();
            }
            return repositories;
        }

        public override RepositoryEntity GetRepository(string repositoryID)
        {
            // A repository id that is not a GUID gives null without a server call.
            if (!StringUtils.IsGuid(repositoryID))
                return null;
            else
            return DataSource.Client.GetRepository(new Guid(repositoryID));
        }

        public override string GetRepositoryName(Guid repositoryID)
        {
            return DataSource.Client.GetRepositoryName(repositoryID);
        }

        public override RepositoryAssignmentEntity[] GetRepositoryRoles(Guid repositoryId, RoleEntity[] roles = null)
        {
            return DataSource.Client.GetRepositoryRoles(repositoryId);
        }

        public override RepositoryAssignmentEntity[] GetRepositoryUsers(Guid repositoryId, UserEntity[] users = null)
        {
            return DataSource.Client.GetRepositoryUsers(repositoryId);
        }

        public override RoleAssignment[] GetRoleAssignments(Guid roleId, UserEntity[] users = null)
        {
            // Servers that do not support role assignment use the base implementation. The same
            // pattern applies to security group assignments, the user list and the two assignment
            // update methods below.
            if (!DataSource.ServerInfo.SupportsRoleAssignment)
                return base.GetRoleAssignments(roleId, users);
            else
            return DataSource.Client.GetRoleAssignments(roleId);
        }

        public override RoleEntity[] GetRoles()
        {
            return DataSource.Client.GetRoles();
        }

        public override SecurityGroupAssignment[] GetSecurityGroupAssignments(Guid securityGroupId, UserEntity[] users)
        {
            if (!DataSource.ServerInfo.SupportsSecurityGroupAssignment)
                return base.GetSecurityGroupAssignments(securityGroupId, users);
            else
            return DataSource.Client.GetSecurityGroupAssignments(securityGroupId);
        }

        public override SubscriptionEntity[] GetSubscriptions(Guid userId)
        {
            return DataSource.Client.GetSubscriptions(userId);
        }

        public override TwoFactorInfo GetTwoFactorInfo(Guid userInfoID)
        {
            TwoFactorInfo GetTwoFactorInfo;
            // Returns null when two-factor is unsupported, before touching the cache.
            if (!IsTwoFactorSupported)
                return null;
            // The cache key is the GUID in its default string form, the same form sent to the
            // server.
            string toString = userInfoID.ToString();
            if (cachedUserTwoFactorInfos.ContainsKey(toString))
                return cachedUserTwoFactorInfos[toString];
            try
            {
                TwoFactorInfo twoFactorInfo = DataSource.Client.GetTwoFactorInfo(userInfoID.ToString());
                GetTwoFactorInfo = twoFactorInfo;
                // Whatever the server returns is stored, so the next call for this user skips the
                // server until ResetCachedUserTwoFactorInfo runs.
                cachedUserTwoFactorInfos.Add(toString, twoFactorInfo);
            }
            catch
            {
                // A failed call is swallowed and yields null. Because nothing is stored, the next
                // call retries the server.
                GetTwoFactorInfo = null;
            }
            return GetTwoFactorInfo;
        }

        /// <summary>
        /// Returns the result of Clone on the login info's user rather than the stored instance. It
        /// returns null when there is no data source, no login info or no user.
        /// </summary>
        public override UserEntity GetUser()
        {
            if (DataSource == null)
                return null;

            if (DataSource.LoginInfo == null)
            {
                if (!DataSource.Client.TouchProxy() && DataSource.Client.TouchProxy())
                    return null;
            }

            // Checked again after the proxy calls. If login info or its user is still missing, the
            // method returns null.
            if (DataSource.LoginInfo != null)
            {
                if (DataSource.LoginInfo.User != null)
                    return (UserEntity)DataSource.LoginInfo.User.Clone();
                else
                    return null;
            }
            return null;
        }

        public override UserEntity GetUser(Guid userId)
        {
            return DataSource.Client.GetUser(userId);
        }

        public override int GetUserCount()
        {
            // The count comes from GetUsersList, so it follows the same server-or-base choice. A
            // null list counts as 0.
            IEnumerable<UserListItem> usersList = GetUsersList();

            if (usersList != null)
                return usersList.Count<UserListItem>();
     
            return 0;
        }

        public override Guid[] GetUserGroupInfos(Guid userInfoID)
        {
            return DataSource.Client.GetUserGroupInfos(userInfoID);
        }

        public override UserInfoHistoryEntity[] GetUserInfoHistories(Guid userInfoID)
        {
            return DataSource.Client.GetUserInfoHistories(userInfoID);
        }

        public override string GetUserInfoHistoryData(int historyID)
        {
            return DataSource.Client.GetUserInfoHistoryData(historyID);
        }

        public override UserLicenceTypeMode GetUserLicenseType()
        {
            // Without a data source or login info, the license type defaults to LicenseAdmin.
            if (DataSource == null)
                return UserLicenceTypeMode.LicenseAdmin;
            else
            {
                if (DataSource.LoginInfo != null)
                    return DataSource.LoginInfo.UserLicenseType;
                else
                    return UserLicenceTypeMode.LicenseAdmin;
            }
        }

        public override UserEntity[] GetUsers()
        {
            return DataSource.Client.GetUsers();
        }

        public override IEnumerable<UserListItem> GetUsersList()
        {
            if (!DataSource.ServerInfo.SupportsUserListItem)
                return base.GetUsersList();
            else
            return DataSource.Client.GetUsersList();
        }

        public override string[] GetUsersLocked()
        {
            return DataSource.Client.GetUsersLocked();
        }

        public override Guid[] GetUsersWithSubscription()
        {
            return DataSource.Client.GetUsersWithSubscription();
        }

        public override bool IsRepositoryEmpty(Guid repositoryID)
        {
            return DataSource.Client.IsRepositoryEmpty(repositoryID);
        }

        /// <summary>
        /// Empties the whole two-factor cache, so the next GetTwoFactorInfo for every user goes
        /// back to the server.
        /// </summary>
        public void ResetCachedUserTwoFactorInfo()
        {
            cachedUserTwoFactorInfos.Clear();
        }

        public override bool ResetPassword(UserEntity user, string newPassword)
        {
            return DataSource.Client.ResetPassword(user, newPassword);
        }

        public override void ResetServerCache(ServerCacheElement cacheElement)
        {
            DataSource.Client.ResetServerCache(cacheElement);
        }

        public override SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo)
        {
            // Existence is checked before saving, because it decides whether success is reported
            // as Updated or Created.
            bool exists = GroupInfoManager.GroupInfoExists(groupInfo);
            BaseResultEntity baseResultEntity = DataSource.Client.SaveGroupInfo(groupInfo.Name, groupInfo);

            if (baseResultEntity.Result == BaseResultEntity.ResultResponse.Success)
                return exists ? SaveDataRowResult.Updated : SaveDataRowResult.Created;
            else
                return SaveDataRowResult.Failed;
        }

        public override bool SavePersonalConnections(string content)
        {
            // No user info id means no save and false. Otherwise true only means the client was
            // called, because its outcome is not read here. Exceptions propagate.
            Guid? userInfoId = SecurityManager.UserInfoID;
            if (!userInfoId.HasValue)
                return false;
            DataSource.Client.SavePersonalConnections(content);
            return true;
        }

        public override SaveDataRowResult SaveRepository(RepositoryEntity repository)
        {
            // A name already used by another repository shows an error and fails before the server
            // is contacted.
            if (RepositoryManager.RepositoryNameExists(repository.Name, repository.ID.ToString(), SecurityManager.DefaultManager))
            {
                UIService.ShowErrorMessage(Properties.MsgResources.TheRepositoryAlreadyExists, false);
                return SaveDataRowResult.Failed;
            }

            Guid id = repository.ID;

            // Taken before the save, because after a successful save the repository would exist
            // either way.
            bool flag = RepositoryManager.RepositoryExists(id.ToString(), SecurityManager.DefaultManager);

            if (DataSource.Client.SaveRepository(repository).Result != BaseResultEntity.ResultResponse.Success)
                return SaveDataRowResult.Failed;
            
            if (flag)
                return SaveDataRowResult.Updated;
            else
                return SaveDataRowResult.Created;
        }

        public override SaveDataRowResult SaveRole(RoleEntity role, Guid[] userGroupInfos, SaveRoleElement saveElement)
        {
            // The local existence check is only a default. A server result that carries Exists
            // overrides it.
            bool flag = RoleManager.RoleExists(role);

            // A null group list leaves role.Groups as it was, unlike SaveUser, which clears the
            // groups.
            if (userGroupInfos != null)
                role.Groups = userGroupInfos.Select(cur => cur.ToString()).ToArray();

            BaseResultEntity baseResultEntity = DataSource.Client.SaveRole(role, SaveRoleElement.UserAndGroupInfo);
            if (baseResultEntity.Result != BaseResultEntity.ResultResponse.Success)
                return SaveDataRowResult.Failed;

            bool? exists = baseResultEntity.Exists;
            // For example, if RoleExists says the role is new but the server reports Exists true,
            // the result is Updated.
            if (exists.HasValue)
                flag = exists.GetValueOrDefault();

            if (flag)
                return SaveDataRowResult.Updated;
            else
                return SaveDataRowResult.Created;
        }

        public override SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
        {
            return DataSource.Client.SaveSubscriptions(subscriptions);
        }

        public override bool SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo)
        {
            if (!IsTwoFactorSupported)
                return false;
            // A data source in the two-factor locked state refuses the save without calling the
            // server.
            if (DataSource.IsTwoFactorLocked)
                return false;
            if (DataSource.Client.SaveTwoFactorInfo(userSecurityEntityID, twoFactorInfo).Result == BaseResultEntity.ResultResponse.Success)
                return true;
            else
                return false;
        }

        public override SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SaveUserInfoCustomData customData, Guid[] userGroupInfos, SaveUserElement saveElement)
        {
            // A null list becomes empty, so user.Groups is set to an empty array instead of
            // keeping earlier groups.
            if (userGroupInfos == null)
                userGroupInfos = new Guid[0];

            user.Groups = userGroupInfos.Select(cur => cur.ToString()).ToArray();
            
            // editMode chooses between SaveUser and AddUser. The password is sent only when
            // adding.
            BaseResultEntity baseResultEntity = editMode ? DataSource.Client.SaveUser(user, saveElement) : DataSource.Client.AddUser(user, password);
            if (baseResultEntity.Result == BaseResultEntity.ResultResponse.Success)
                return editMode ? SaveDataRowResult.Updated : SaveDataRowResult.Created;
            // A duplicate login email gets its own message. Every other failure shows the generic
            // message together with the result entity converted to string.
            if (baseResultEntity.Result == BaseResultEntity.ResultResponse.UserLoginEmailAlreadyExists)
            {
                UIService.ShowErrorMessage(Properties.MsgResources.UnableToSaveUserDuplicateLoginEmail, false);
                return SaveDataRowResult.Failed;
            }
            
            UIService.ShowErrorMessage(Properties.MsgResources.UnableToSaveTheUser, (string)baseResultEntity, false);
            return SaveDataRowResult.Failed;
        }

        public override void SaveUserSettings()
        {
            DataSource.Client.SaveUserSettings(SecurityManager.CustomSecurity.UserSettingsValue);
        }

        public override void SetCachedUserOverrides(string value)
        {
            // Changes only the in-memory login user's connection overrides, with no server call.
            // Missing data source, login info or user are ignored silently.
            if (DataSource == null)
                return;

            if (DataSource.LoginInfo == null)
                return;
            
            if (DataSource.LoginInfo.User != null)
                DataSource.LoginInfo.User.UserAccount.ConnectionOverrides = value;
        }

        public override void SetResetTwoFactor(string userID, bool resetTwoFactor)
        {
            DataSource.Client.SetResetTwoFactor(userID, resetTwoFactor);
        }

        public override ServerUserType[] SupportedServerUserTypes()
        {
            // The server is asked again when nothing is cached or the cached array is at least
            // 3000 ms old. Otherwise the same array instance is returned.
            if (this.cachedSupportedServerUserTypes == null || (System.DateTime.UtcNow - this.cacheSupportedServerUserTypesTimeStamp).TotalMilliseconds >= 3 * 1000)
            {
                this.cachedSupportedServerUserTypes = this.DataSource.Client.SupportedServerUserTypes();
                this.cacheSupportedServerUserTypesTimeStamp = System.DateTime.UtcNow;
            }
            return this.cachedSupportedServerUserTypes;
        }


        public override SaveDataRowResult UnlockUsers(string[] users)
        {
            // Success maps to Updated, and any other result maps to Failed.
            return DataSource.Client.UnlockUsers(users).Result == BaseResultEntity.ResultResponse.Success ? SaveDataRowResult.Updated : SaveDataRowResult.Failed;
        }

        public override void UpdateLicenseUsers(string serial, IEnumerable<LicenseAssignmentEntity> licenseAssigment, UserEntity[] allUsers = null)
        {
            // A null assignment sequence is sent as null rather than as an empty array.
            this.DataSource.Client.SaveLicenseUsers(licenseAssigment != null ? licenseAssigment.ToArray() : null);
        }

        public override void UpdateRepositoryRoles(Guid repositoryId, IEnumerable<RepositoryAssignmentEntity> roleAssignment, RoleEntity[] roles)
        {
            // ToArray materializes the sequence before sending. A null sequence throws
            // ArgumentNullException here.
            DataSource.Client.SaveRepositoryRoles(repositoryId, roleAssignment.ToArray());
        }

        public override void UpdateRepositoryUsers(Guid repositoryId, IEnumerable<RepositoryAssignmentEntity> userAssignment, UserEntity[] users)
        {
            DataSource.Client.SaveRepositoryUsers(repositoryId, userAssignment.ToArray());
        }

        public override void UpdateRoleUsers(Guid roleId, RoleAssignment[] assignments, UserEntity[] users)
        {
            if (!DataSource.ServerInfo.SupportsRoleAssignment)
                base.UpdateRoleUsers(roleId, assignments, users);
            else
                DataSource.Client.SaveRoleAssignments(roleId, assignments);
        }

        public override void UpdateSecurityGroupUsers(Guid securityGroupId, IEnumerable<SecurityGroupAssignment> assignments, UserEntity[] users)
        {
            if (!DataSource.ServerInfo.SupportsSecurityGroupAssignment)
                base.UpdateSecurityGroupUsers(securityGroupId, assignments, users);
            else
                DataSource.Client.SaveSecurityGroupsAssignments(securityGroupId, assignments.ToArray<SecurityGroupAssignment>());
        }

        public override bool UpdateUserName(UserEntity user)
        {
            try
            {
                // Any exception from the client is swallowed and gives false, as does a
                // non-success result.
                return DataSource.Client.UpdateUserName(user).Result == BaseResultEntity.ResultResponse.Success;
            }
            catch
            {
            }
            return false;
        }

        public override bool ValidateOfflinePassword(SecurityInfo securityInfo)
        {
            // Windows authentication and the data source's GetAzureADAuthentication check both
            // pass without prompting. Otherwise the data source setting decides.
            if (DataSource.UseWindowsAuthentication)
                return true;

            if (DataSource.GetAzureADAuthentication())
                return true;

            PromptForOfflinePassword forOfflinePassword = ConnectionManager.DataSourceSettings.PromptForOfflinePassword;
            // With Never, offline access needs no password check at all.
            if (forOfflinePassword == PromptForOfflinePassword.Never)
                return true;

            if (forOfflinePassword == PromptForOfflinePassword.Prompt)
            {
                // With Prompt, the dialog is shown for the offline user when security info is
                // given. Without it, the check passes.
                if (securityInfo != null)
                    return this.PromptOfflineCredentials(securityInfo.OfflineUser, false);
                return true;
            }

            // Any other setting checks the stored password and user name of the data source
            // against the offline hash, with no UI.
            return this.ValidateOfflineHash(DataSource.Password, DataSource.UserName);
        }

        public override bool ValidateUserName(string userName, bool integratedSecurity, bool isNew)
        {
            return Validate(userName, integratedSecurity, isNew);
        }

        private bool ValidateOfflineHash(string password, string userName)
        {
            // Under Windows authentication, both arguments are replaced by the current account's
            // SID string and name, so the stored hash is compared with a hash of the SID.
            if (DataSource.UseWindowsAuthentication)
            {
                System.Security.Principal.WindowsIdentity current = System.Security.Principal.WindowsIdentity.GetCurrent();
                if (current.User != null)
                {
                    password = current.User.Value;
                    userName = current.Name;
                }
            }

            // The password, or SID, is hashed with EncryptionManager.CreateHash and compared with
            // the OfflineEngine hash.
            string str = Daldevel.RemoteDesktopManager.Managers.EncryptionManager.CreateHash(password);
            
            // Both must match. The user name comparison uses string ==, which is ordinal and
            // case-sensitive, so "Bob" does not match "bob".
            if (DataSource.OfflineEngine.OfflineHash == str)
                return DataSource.OfflineEngine.OfflineUserName == userName;
            
            return false;
        }
    }
}
