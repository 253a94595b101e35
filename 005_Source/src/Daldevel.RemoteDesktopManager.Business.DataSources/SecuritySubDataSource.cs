using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Security part of a data source: users, roles, user groups, vaults (repositories), licences, two-factor and the
    /// private (personal) connections of the user. A data source without security supports none of it.
    /// </summary>
    public partial class SecuritySubDataSource : SubDataSource
    {
        private string cachedUserOverrides;

        #region Capabilities

        public virtual string ConnectionProtocol
        {
            get { return null; }
        }

        public virtual string CurrentLoggedUserName
        {
            get { return null; }
        }

        public virtual string OfflinePasswordValidationWarning
        {
            get { return string.Empty; }
        }

        public virtual bool IsActiveDirectoryRoleSupported
        {
            get { return false; }
        }

        public virtual bool IsAdministratorChangePasswordAllowed
        {
            get { return false; }
        }

        public virtual bool IsAllowShortcutSupported
        {
            get { return false; }
        }

        public virtual bool IsAuthenticationTypeSupported
        {
            get { return false; }
        }

        public virtual bool IsChangePasswordAllowed
        {
            get { return false; }
        }

        public virtual bool IsConnectionSecured
        {
            get { return false; }
        }

        public virtual bool IsConnectionUserOverrideSupported
        {
            get { return false; }
        }

        public virtual bool IsContainedDatabaseUserSupported
        {
            get { return false; }
        }

        public virtual bool IsContentEncryptionSupported
        {
            get { return false; }
        }

        public virtual bool IsCreateDatabaseLoginSupported
        {
            get { return false; }
        }

        public virtual bool IsCustomRoleSupported
        {
            get { return false; }
        }

        public virtual bool IsCustomUserPasswordPolicySupported
        {
            get { return false; }
        }

        public virtual bool IsDatabaseAdministrator
        {
            get { return false; }
        }

        public virtual bool IsDefaultTagsSupported
        {
            get { return false; }
        }

        public virtual bool IsDisableUserSupported
        {
            get { return false; }
        }

        public virtual bool IsEditMyAccountInfoSupported
        {
            get { return false; }
        }

        public virtual bool IsEmailNotificationSupported
        {
            get { return false; }
        }

        public virtual bool IsFixSqlLoginSupported
        {
            get { return false; }
        }

        public virtual bool IsForcePublicIPValidationSupported
        {
            get { return false; }
        }

        public virtual bool IsGetRepositoryNameSupported
        {
            get { return false; }
        }

        public virtual bool IsHasAccessSupported
        {
            get { return false; }
        }

        public virtual bool IsLicensesSupported
        {
            get { return false; }
        }

        public virtual bool IsLoginEmailSupported
        {
            get { return false; }
        }

        public virtual bool IsMaximumUserReached
        {
            get { return false; }
        }

        public virtual bool IsOfflinePasswordValidationSupported
        {
            get { return false; }
        }

        public virtual bool IsOfflineTwoFactorSupported
        {
            get { return false; }
        }

        public virtual bool IsPasswordPwnedUsageRequiredSupported
        {
            get { return false; }
        }

        public virtual bool IsPermissionChangedSupported
        {
            get { return false; }
        }

        public virtual bool IsPrivateVaultDatabaseSupported
        {
            get { return false; }
        }

        public virtual bool IsPrivateVaultSupported
        {
            get { return false; }
        }

        public virtual bool IsRepositoryNotificationSupported
        {
            get { return false; }
        }

        public virtual bool IsRepositorySupported
        {
            get { return false; }
        }

        public virtual bool IsRepositorySwitchSupported
        {
            get { return false; }
        }

        public virtual bool IsSQLWindowsAuthenticationSupported
        {
            get { return false; }
        }

        public virtual bool IsSecurityGroupSupported
        {
            get { return false; }
        }

        public virtual bool IsSecurityHistorySupported
        {
            get { return false; }
        }

        public virtual bool IsSystemAdministrator
        {
            get { return false; }
        }

        public virtual bool IsTlsOptionSupported
        {
            get { return false; }
        }

        public virtual bool IsTransferRepositorySupported
        {
            get { return false; }
        }

        public virtual bool IsTwoFactorServerSideSupported
        {
            get { return false; }
        }

        public virtual bool IsTwoFactorSupported
        {
            get { return false; }
        }

        public virtual bool IsUnlockUsersSupported
        {
            get { return false; }
        }

        public virtual bool IsUserAccountSupported
        {
            get { return false; }
        }

        public virtual bool IsUserEmailInviteSupported
        {
            get { return false; }
        }

        public virtual bool IsUserLicenceTypeModeSupported
        {
            get { return false; }
        }

        public virtual bool IsUserMustChangePasswordAtNextLogonSupported
        {
            get { return false; }
        }

        public virtual bool IsUserProfileJobTitleSupported
        {
            get { return false; }
        }

        public virtual bool IsUserProfilePhoneNumbersSupported
        {
            get { return false; }
        }

        public virtual bool IsUserProfileSupported
        {
            get { return false; }
        }

        public virtual bool IsUserRenameSupported
        {
            get { return false; }
        }

        public virtual bool IsUserRoleSupported
        {
            get { return false; }
        }

        public virtual bool IsUserSupported
        {
            get { return false; }
        }

        public virtual bool IsUserTemplateSupported
        {
            get { return false; }
        }

        public virtual bool IsWindowsAuthenticationSupported
        {
            get { return false; }
        }

        #endregion

        #region Users

        public virtual UserEntity GetUser()
        {
            return null;
        }

        public virtual UserEntity GetUser(Guid userId)
        {
            return GetUsers().FirstOrDefault(u => u != null && u.UserSecurity != null && u.UserSecurity.ID == userId);
        }

        public virtual UserEntity[] GetUsers()
        {
            return new UserEntity[0];
        }

        public virtual IEnumerable<UserListItem> GetUsersList()
        {
            return new UserListItem[0];
        }

        public virtual int GetUserCount()
        {
            return GetUsers().Length;
        }

        public virtual string[] GetUsersLocked()
        {
            return new string[0];
        }

        public virtual Guid[] GetUsersWithSubscription()
        {
            return new Guid[0];
        }

        public virtual UserLoginData GetUserLoginData(string userName)
        {
            return null;
        }

        public virtual UserLicenceTypeMode GetUserLicenseType()
        {
            return default(UserLicenceTypeMode);
        }

        public virtual UserInfoHistoryEntity[] GetUserInfoHistories(Guid userInfoID)
        {
            return new UserInfoHistoryEntity[0];
        }

        public virtual string GetUserInfoHistoryData(int historyID)
        {
            return null;
        }

        public virtual bool DeleteUserInfoHistory(int historyID)
        {
            return false;
        }

        public virtual SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SaveUserInfoCustomData customData, Guid[] userGroupInfos, SaveUserElement saveElement)
        {
            return SaveDataRowResult.NoItemSaved;
        }

        public virtual bool DeleteUser(UserEntity user)
        {
            return false;
        }

        public virtual bool UpdateUserName(UserEntity user)
        {
            return false;
        }

        public virtual bool ValidateUserName(string userName, bool integratedSecurity, bool isNew)
        {
            return !string.IsNullOrWhiteSpace(userName);
        }

        public virtual bool ChangePassword(UserEntity userEntity, SecureString oldPassword, SecureString newPassword, out string message)
        {
            message = string.Empty;
            return false;
        }

        public virtual bool ResetPassword(UserEntity user, string newPassword)
        {
            return false;
        }

        public virtual bool FixSqlLogin(UserEntity user)
        {
            return false;
        }

        public virtual SaveDataRowResult UnlockUsers(string[] users)
        {
            return SaveDataRowResult.NoItemSaved;
        }

        /// <summary>Creates the user record of the current user when the data source has none; false when it cannot.</summary>
        public virtual bool CreateInternalUserInfo()
        {
            return false;
        }

        public virtual ServerUserType[] SupportedServerUserTypes()
        {
            return new ServerUserType[0];
        }

        public virtual void SaveUserSettings()
        {
        }

        public virtual void ResetUserCache()
        {
            cachedUserOverrides = null;
        }

        #endregion

        #region Roles and user groups

        public virtual RoleEntity[] GetRoles()
        {
            return new RoleEntity[0];
        }

        public virtual SaveDataRowResult SaveRole(RoleEntity role, Guid[] userGroupInfos, SaveRoleElement saveElement)
        {
            return SaveDataRowResult.NoItemSaved;
        }

        public virtual bool DeleteRole(RoleEntity role)
        {
            return false;
        }

        public virtual RoleAssignment[] GetRoleAssignments(Guid roleId, UserEntity[] users = null)
        {
            return new RoleAssignment[0];
        }

        public virtual void UpdateRoleUsers(Guid roleId, RoleAssignment[] assignments, UserEntity[] users)
        {
        }

        public virtual SecurityGroupAssignment[] GetSecurityGroupAssignments(Guid securityGroupId, UserEntity[] users)
        {
            return new SecurityGroupAssignment[0];
        }

        public virtual void UpdateSecurityGroupUsers(Guid securityGroupId, IEnumerable<SecurityGroupAssignment> assignments, UserEntity[] users)
        {
        }

        public virtual GroupInfoEntity[] GetGroupInfos()
        {
            return new GroupInfoEntity[0];
        }

        public virtual GroupInfoEntity[] GetGroupInfos(Guid userInfoId)
        {
            return new GroupInfoEntity[0];
        }

        public virtual DataTable GetAllUserGroupInfos()
        {
            return new DataTable();
        }

        public virtual Guid[] GetUserGroupInfos(Guid userInfoID)
        {
            return new Guid[0];
        }

        public virtual SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo)
        {
            return SaveDataRowResult.NoItemSaved;
        }

        public virtual bool DeleteGroupInfo(Guid groupInfoId)
        {
            return false;
        }

        public virtual GroupInfoHistoryEntity[] GetGroupInfoHistories(Guid groupInfoID)
        {
            return new GroupInfoHistoryEntity[0];
        }

        public virtual string GetGroupInfoHistoryData(int historyID)
        {
            return null;
        }

        public virtual bool DeleteGroupInfoHistory(int historyID)
        {
            return false;
        }

        #endregion

        #region Repositories (vaults)

        public virtual RepositoryEntity GetRepository(string repositoryID)
        {
            return GetRepositories(true).FirstOrDefault(r => r != null && string.Equals(r.ID.ToString(), repositoryID, StringComparison.OrdinalIgnoreCase));
        }

        public virtual RepositoryEntity[] GetRepositories(bool includeDefault = false)
        {
            return new RepositoryEntity[0];
        }

        public virtual string GetRepositoryName(Guid repositoryID)
        {
            RepositoryEntity repository = GetRepository(repositoryID.ToString());
            return repository == null ? null : repository.Name;
        }

        public virtual SaveDataRowResult SaveRepository(RepositoryEntity repository)
        {
            return SaveDataRowResult.NoItemSaved;
        }

        public virtual bool DeleteRepository(Guid repositoryId, Guid? newRepositoryID)
        {
            return false;
        }

        public virtual bool IsRepositoryEmpty(Guid repositoryID)
        {
            return true;
        }

        public virtual RepositoryAssignmentEntity[] GetRepositoryRoles(Guid repositoryId, RoleEntity[] roles = null)
        {
            return new RepositoryAssignmentEntity[0];
        }

        public virtual RepositoryAssignmentEntity[] GetRepositoryUsers(Guid repositoryId, UserEntity[] users = null)
        {
            return new RepositoryAssignmentEntity[0];
        }

        public virtual void UpdateRepositoryRoles(Guid repositoryId, IEnumerable<RepositoryAssignmentEntity> roleAssignment, RoleEntity[] roles)
        {
        }

        public virtual void UpdateRepositoryUsers(Guid repositoryId, IEnumerable<RepositoryAssignmentEntity> userAssignment, UserEntity[] users)
        {
        }

        #endregion

        #region Licences and subscriptions

        public virtual LicenseAssignmentEntity[] GetLicenseUsers(string serial)
        {
            return new LicenseAssignmentEntity[0];
        }

        public virtual void UpdateLicenseUsers(string serial, IEnumerable<LicenseAssignmentEntity> licenseAssigment, UserEntity[] allUsers = null)
        {
        }

        public virtual SubscriptionEntity[] GetSubscriptions(Guid userId)
        {
            return new SubscriptionEntity[0];
        }

        public virtual SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
        {
            return new SaveInfoItem[0];
        }

        #endregion

        #region Two factor

        public virtual TwoFactorInfo GetTwoFactorInfo(Guid userInfoID)
        {
            return null;
        }

        public virtual bool SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo)
        {
            return false;
        }

        public virtual void SetResetTwoFactor(string userID, bool resetTwoFactor)
        {
        }

        public virtual bool ForcePublicIPValidation()
        {
            return false;
        }

        #endregion

        #region Login

        public virtual bool ValidateOfflinePassword(SecurityInfo securityInfo)
        {
            return false;
        }

        /// <summary>True when the password is the one the offline hash was made from.</summary>
        protected bool ValidateOfflinePassword(string offlineHash, SecureString password)
        {
            if (string.IsNullOrEmpty(offlineHash) || password == null)
                return false;

            IntPtr pointer = Marshal.SecureStringToGlobalAllocUnicode(password);
            try
            {
                string hash = EncryptionManager.CreateHash(Marshal.PtrToStringUni(pointer));
                return string.Equals(offlineHash, hash, StringComparison.OrdinalIgnoreCase);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }

        public virtual bool ChangeSecurityProvider(ISecurityProvider securityProvider, SecurityProviderConfigurationResult configurationResult)
        {
            return false;
        }

        internal virtual bool AttemptLogin(SecurityInfo securityInfo)
        {
            return false;
        }

        internal virtual bool ConnectToDataSourceOrAskForCredentials(SecurityInfo securityInfo)
        {
            return AttemptLogin(securityInfo);
        }

        internal virtual string ProtectOfflineString(string s)
        {
            return s;
        }

        internal virtual string TrimHostnameOuterClause(string host)
        {
            return host == null ? null : host.Trim();
        }

        public virtual void ResetServerCache(ServerCacheElement cacheElement)
        {
        }

        #endregion

        #region Private connections and user overrides

        public virtual string GetPrivateConnections()
        {
            return null;
        }

        public virtual string GetPrivateConnectionCacheID()
        {
            return null;
        }

        public virtual bool SavePersonalConnections(string content)
        {
            return false;
        }

        /// <summary>The connection overrides of the user, as last given to <see cref="SetCachedUserOverrides"/>.</summary>
        public virtual string GetConnectionOverrides()
        {
            return cachedUserOverrides;
        }

        public virtual void SetCachedUserOverrides(string value)
        {
            cachedUserOverrides = value;
        }

        /// <summary>Hash (SHA-256, hexadecimal) of the connection overrides of the user; null when there are none.</summary>
        public virtual string GetConnectionOverridesHash()
        {
            string overrides = GetConnectionOverrides();
            if (string.IsNullOrEmpty(overrides))
                return null;

            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(overrides));
                return string.Concat(hash.Select(b => b.ToString("X2")));
            }
        }

        #endregion
    }
}
