using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Answers the permission questions for the user logged in the current data source.
    /// A data source without security management gives every right; otherwise the rights come from the user
    /// (administrator, add, edit, delete), the read only state of the data source and the entry permissions
    /// (<see cref="SecurityRoleManager"/>).
    /// </summary>
    public static class SecurityManager
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<Guid, Guid[]> _userGroupInfos = new Dictionary<Guid, Guid[]>();
        private static UserEntity _currentUser;
        private static CustomSecurity _customSecurity;

        #region Current user

        /// <summary>
        /// The account running the application: DOMAIN\user when the user belongs to a domain.
        /// </summary>
        public static string CurrentWindowsUserName
        {
            get
            {
                var domain = Environment.UserDomainName;
                if (string.IsNullOrEmpty(domain) || string.Equals(domain, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                {
                    return EnvironmentUtils.UserName;
                }

                return domain + "\\" + EnvironmentUtils.UserName;
            }
        }

        /// <summary>
        /// The user logged in the current data source.
        /// </summary>
        public static string CurrentLoggedUserName
        {
            get
            {
                var security = SecurityDataSource;
                var name = security?.CurrentLoggedUserName;
                return string.IsNullOrEmpty(name) ? CurrentWindowsUserName : name;
            }
        }

        /// <summary>
        /// The security settings of the current user; null before the security is loaded.
        /// </summary>
        public static CustomSecurity CustomSecurity => _customSecurity;

        /// <summary>
        /// The security manager that replaces the one of the data source, when the data source has one.
        /// </summary>
        public static ISecurityManager DefaultManager => (DataSourceManager.DataSource as SQLServerConnectionDataSource)?.SecurityManagerOverride;

        public static SecuritySubDataSource SecurityDataSource => DataSourceManager.DataSource?.Security;

        /// <summary>
        /// The ID of the current user, null when the data source has no user.
        /// </summary>
        public static Guid? UserInfoID
        {
            get
            {
                var id = _currentUser?.UserSecurity?.ID;
                return id.HasValue && id.Value != Guid.Empty ? id : null;
            }
        }

        public static string UserInfoIDValue => UserInfoID?.ToString() ?? string.Empty;

        /// <summary>
        /// Loads the current user and its security settings from the data source.
        /// </summary>
        /// <returns>False when the data source manages the security and does not know the user.</returns>
        public static bool LoadSecurity(BaseConnectionDataSource dataSource)
        {
            lock (_lock)
            {
                _userGroupInfos.Clear();
                _currentUser = null;
                _customSecurity = null;

                var security = dataSource?.Security;
                if (security == null || !security.IsSupported)
                {
                    _customSecurity = new CustomSecurity();
                    return true;
                }

                var user = OfflineManager.IsOffline ? OfflineManager.GetOfflineUser(dataSource) : security.GetUser() ?? GetUserWithoutInfo(security);
                return SetCurrentUser(user);
            }
        }

        /// <summary>
        /// A user who logs in to the database without a row in its user table, such as the owner of a new database:
        /// it has no ID (<see cref="UserInfoID"/> is null, the row is created when its settings are first saved) and is
        /// an administrator, with access, only when the database says it administers it.
        /// </summary>
        private static UserEntity GetUserWithoutInfo(SecuritySubDataSource security)
        {
            var isAdministrator = security.IsDatabaseAdministrator;
            return new UserEntity(new UserAccountEntity(), new UserSecurityEntity { Name = security.CurrentLoggedUserName, IsAdministrator = isAdministrator, IsEnabled = isAdministrator }, new UserProfileEntity());
        }

        /// <summary>
        /// Makes the user the current one (the user saved with the offline copy, when offline).
        /// </summary>
        internal static bool SetCurrentUser(UserEntity user)
        {
            lock (_lock)
            {
                if (user?.UserSecurity == null)
                {
                    return false;
                }

                _userGroupInfos.Clear();
                _currentUser = user;
                _customSecurity = user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity();
                return true;
            }
        }

        /// <summary>
        /// Forgets what was computed with the previous data source settings.
        /// </summary>
        public static void ApplyDataSourceSettings()
        {
            lock (_lock)
            {
                _userGroupInfos.Clear();
            }
        }

        public static UserEntity GetCurrentLoggedInUser()
        {
            return _currentUser;
        }

        /// <summary>
        /// Whether the user may use the application for the specified mode.
        /// </summary>
        public static bool UserHasAccess(UserEntity user, UserHasAccessMode hasAccessMode)
        {
            if (!IsSecurityEnabled)
            {
                return true;
            }

            var userSecurity = user?.UserSecurity;
            if (userSecurity == null || !userSecurity.IsEnabled)
            {
                return false;
            }

            if (userSecurity.IsAdministrator)
            {
                return true;
            }

            return hasAccessMode == UserHasAccessMode.Normal ? userSecurity.HasAccessRDM : false;
        }

        #endregion

        #region Rights

        public static bool IsAdministrator
        {
            get
            {
                if (!IsSecurityEnabled)
                {
                    return true;
                }

                return _currentUser?.UserSecurity?.IsAdministrator == true;
            }
        }

        public static bool IsReadOnly => DataSourceManager.IsReadOnly || (OfflineManager.IsOffline && !OfflineManager.AllowOfflineEdit);

        public static bool AllowAdd => !IsReadOnly && (IsAdministrator || _currentUser?.UserSecurity?.CanAdd == true);

        public static bool AllowDelete => !IsReadOnly && (IsAdministrator || _currentUser?.UserSecurity?.CanDelete == true);

        public static bool AllowEdit => !IsReadOnly && (IsAdministrator || _currentUser?.UserSecurity?.CanEdit == true);

        /// <summary>
        /// Moving an entry changes its folder.
        /// </summary>
        public static bool AllowDragAndDrop => AllowEdit;

        public static bool AllowOfflineMode => OfflineManager.AllowOffline() && UserAllowOfflineMode;

        public static bool UserAllowOfflineMode => _customSecurity == null || _customSecurity.OfflineMode != OfflineMode.Disabled;

        /// <summary>
        /// Only the users who may modify the entries see their passwords.
        /// </summary>
        public static bool RevealPasswordDisabled => IsSecurityEnabled && !IsAdministrator && _currentUser?.UserSecurity?.CanEdit != true;

        public static bool AllowSendKeyPassword => !RevealPasswordDisabled;

        /// <summary>
        /// Exporting gives every entry with its credentials: the administrators only, when the security is managed.
        /// </summary>
        public static bool CanExport => IsAdministrator;

        public static bool CanImport => AllowAdd;

        /// <summary>
        /// Moving an entry to another data source adds it there and deletes it here.
        /// </summary>
        public static bool CanMove => AllowAdd && AllowDelete;

        public static bool CanViewInformations => IsAdministrator || AllowEdit;

        public static bool AllowRevealPassword(Connection connection, bool dontCheckConnection)
        {
            if (RevealPasswordDisabled)
            {
                return false;
            }

            return dontCheckConnection || CanViewPassword(connection);
        }

        public static CanSaveResult CanAdd(Connection connection)
        {
            return new CanSaveResult { Result = AllowAdd && (connection == null || SecurityRoleManager.CanEdit(connection)) };
        }

        public static CanSaveResult CanAddInGroup(string group)
        {
            return CanAdd(FindGroup(group));
        }

        public static CanSaveResult CanDelete(Connection connection)
        {
            return new CanSaveResult { Result = AllowDelete && connection != null && SecurityRoleManager.CanEdit(connection) };
        }

        public static bool CanDelete(Connection[] connections)
        {
            return connections != null && connections.Length > 0 && connections.All(c => CanDelete(c).Result);
        }

        public static CanSaveResult CanDeleteInGroup(string group)
        {
            var groupConnection = FindGroup(group);
            return new CanSaveResult { Result = AllowDelete && (groupConnection == null || SecurityRoleManager.CanEdit(groupConnection)) };
        }

        public static CanSaveResult CanEdit(Connection connection)
        {
            return new CanSaveResult { Result = AllowEdit && connection != null && SecurityRoleManager.CanEdit(connection) };
        }

        public static CanSaveResult CanEditInGroup(string group)
        {
            var groupConnection = FindGroup(group);
            return new CanSaveResult { Result = AllowEdit && (groupConnection == null || SecurityRoleManager.CanEdit(groupConnection)) };
        }

        public static bool CanViewPassword(Connection connection)
        {
            return !RevealPasswordDisabled && (connection == null || SecurityRoleManager.CanViewPassword(connection));
        }

        public static bool EnableAdd(Connection connection, bool isRoot)
        {
            return isRoot ? AllowAdd : CanAdd(connection).Result;
        }

        public static bool EnableDelete(Connection connection)
        {
            return CanDelete(connection).Result;
        }

        public static bool EnableEdit(Connection connection)
        {
            return CanEdit(connection).Result;
        }

        public static string GetDeletePermissions(Connection connection)
        {
            return DescribePermissions(connection, AllowDelete);
        }

        public static string GetEditPermissions(Connection connection)
        {
            return DescribePermissions(connection, AllowEdit);
        }

        public static string GetViewPermissions(Connection connection)
        {
            return DescribePermissions(connection, true);
        }

        /// <summary>
        /// Whether a user belonging to <paramref name="userGroupInfos"/> may see an item of the security group.
        /// </summary>
        public static bool HasAccess(string securityGroup, Guid[] userGroupInfos)
        {
            if (!Guid.TryParse(securityGroup, out var id) || id == Guid.Empty || IsAdministrator)
            {
                return true;
            }

            return userGroupInfos != null && userGroupInfos.Contains(id);
        }

        public static bool HasAccess(Guid securityGroup, Guid[] userGroupInfos)
        {
            return HasAccess(securityGroup.ToString(), userGroupInfos);
        }

        public static bool HasSecurityManagement()
        {
            return IsSecurityEnabled && IsAdministrator;
        }

        public static bool IsDenied(string securityGroup, bool isAdministrator, IEnumerable<string> denyList)
        {
            if (isAdministrator || string.IsNullOrEmpty(securityGroup) || denyList == null)
            {
                return false;
            }

            return denyList.Any(d => string.Equals(d, securityGroup, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Whether the login and the password match the ones kept for the offline mode.
        /// </summary>
        public static bool IsOfflineHashValid(BaseConnectionDataSource dataSource, string login, string password)
        {
            var offlineEngine = dataSource?.OfflineEngine;
            if (offlineEngine == null || string.IsNullOrEmpty(offlineEngine.OfflineHash))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(offlineEngine.OfflineUserName) && !string.Equals(offlineEngine.OfflineUserName, login, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return string.Equals(offlineEngine.OfflineHash, EncryptionManager.CreateHash(password), StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Security groups

        public static string GetSecurityGroupName(Guid securityId, GroupInfoEntity[] groupInfos)
        {
            if (securityId == Guid.Empty || groupInfos == null)
            {
                return string.Empty;
            }

            return groupInfos.FirstOrDefault(g => g.ID == securityId)?.Name ?? string.Empty;
        }

        public static string GetSecurityGroupName(string securityId, GroupInfoEntity[] groupInfos)
        {
            return Guid.TryParse(securityId, out var id) ? GetSecurityGroupName(id, groupInfos) : string.Empty;
        }

        /// <summary>
        /// The security groups of the entry and of its folders.
        /// </summary>
        public static string GetSecurityGroupNames(Connection connection, string separator)
        {
            var groupInfos = GetGroupInfos();
            var names = new List<string>();
            for (var current = connection; current != null; current = current.Parent)
            {
                var name = GetSecurityGroupName(current.SecurityGroup, groupInfos);
                if (!string.IsNullOrEmpty(name) && !names.Contains(name))
                {
                    names.Add(name);
                }
            }

            return string.Join(separator ?? ", ", names);
        }

        /// <summary>
        /// The ID of the security group of the name; empty when no group has it.
        /// </summary>
        public static string GetSecurityGroupIDByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            return GetGroupInfos().FirstOrDefault(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase))?.ID.ToString() ?? string.Empty;
        }

        /// <summary>
        /// The security groups of a user.
        /// </summary>
        /// <param name="userInfoID">The user.</param>
        /// <param name="useCache">Reuses the groups read before for this user.</param>
        public static Guid[] GetUserGroupInfos(Guid userInfoID, bool useCache)
        {
            lock (_lock)
            {
                if (useCache && _userGroupInfos.TryGetValue(userInfoID, out var cached))
                {
                    return cached;
                }
            }

            // The data source cannot be asked while offline: the groups read before are all there is.
            if (OfflineManager.IsOffline)
            {
                lock (_lock)
                {
                    return _userGroupInfos.TryGetValue(userInfoID, out var offlineCached) ? offlineCached : new Guid[0];
                }
            }

            var security = SecurityDataSource;
            var result = security == null || !security.IsSupported || OfflineManager.IsOffline ? new Guid[0] : security.GetUserGroupInfos(userInfoID) ?? new Guid[0];

            lock (_lock)
            {
                _userGroupInfos[userInfoID] = result;
            }

            return result;
        }

        public static DataTable GetUserGroupInfosForAdministration()
        {
            return SecurityDataSource?.GetAllUserGroupInfos();
        }

        #endregion

        #region Data source security

        public static string ConnectionUnsafePassword => DataSourceManager.DataSourceSettings?.ConnectionUnsafePassword;

        public static bool IsDataSourceExpired => DataSourceManager.DataSource?.IsExpired == true;

        public static bool IsActiveDirectoryRoleSupported => SecurityDataSource?.IsActiveDirectoryRoleSupported == true;

        /// <summary>
        /// Whether the current user has a password of the data source to change: not one who logs in with integrated
        /// security (as the data sources mark their users). The data sources ask this before their own conditions.
        /// </summary>
        public static bool IsChangePasswordAllowed => _customSecurity != null && !_customSecurity.IntegratedSecurity;

        public static bool IsCreateDatabaseLoginSupported => SecurityDataSource?.IsCreateDatabaseLoginSupported == true;

        public static bool IsCustomRoleSupported => SecurityDataSource?.IsCustomRoleSupported == true;

        public static bool IsDisableUserSupported => SecurityDataSource?.IsDisableUserSupported == true;

        public static bool IsFixSqlLoginSupported => SecurityDataSource?.IsFixSqlLoginSupported == true;

        public static bool IsLoginEmailSupported => SecurityDataSource?.IsLoginEmailSupported == true;

        public static bool IsMaximumUserReached => SecurityDataSource?.IsMaximumUserReached == true;

        public static bool IsResetPasswordAllowed => IsAdministrator && SecurityDataSource?.IsAdministratorChangePasswordAllowed == true;

        public static bool IsRoleSupported => SecurityDataSource?.IsUserRoleSupported == true;

        public static bool IsSecurityHistorySupported => SecurityDataSource?.IsSecurityHistorySupported == true;

        public static bool IsSQLWindowsAuthenticationSupported => SecurityDataSource?.IsSQLWindowsAuthenticationSupported == true;

        public static bool IsTwoFactorSupported => SecurityDataSource?.IsTwoFactorSupported == true;

        public static bool IsUnlockUsersSupported => SecurityDataSource?.IsUnlockUsersSupported == true;

        public static bool IsUserProfilePhoneNumbersSupported => SecurityDataSource?.IsUserProfilePhoneNumbersSupported == true;

        public static bool IsUserProfileSupported => SecurityDataSource?.IsUserProfileSupported == true;

        public static bool IsUserRenameSupported => SecurityDataSource?.IsUserRenameSupported == true;

        public static bool IsWindowsAuthenticationSupported => SecurityDataSource?.IsWindowsAuthenticationSupported == true;

        public static bool FixSqlLogin(UserEntity user)
        {
            return IsAdministrator && SecurityDataSource != null && SecurityDataSource.FixSqlLogin(user);
        }

        public static TwoFactorInfo GetTwoFactorInfo(Guid userInfoID)
        {
            return SecurityDataSource?.GetTwoFactorInfo(userInfoID);
        }

        public static string[] GetUsersLocked()
        {
            return SecurityDataSource?.GetUsersLocked() ?? new string[0];
        }

        public static bool ResetPassword(UserEntity user, string newPassword)
        {
            return IsResetPasswordAllowed && SecurityDataSource.ResetPassword(user, newPassword);
        }

        /// <summary>
        /// Adds a licence serial to the settings of the current data source.
        /// </summary>
        public static void SaveLicense(DataSourceLicense license)
        {
            var dataSource = DataSourceManager.DataSource;
            var settings = DataSourceManager.DataSourceSettings;
            if (license == null || dataSource == null || settings == null)
            {
                return;
            }

            settings.Licenses = (settings.Licenses ?? new DataSourceLicense[0]).Concat(new[] { license }).ToArray();
            DataSourceManager.SaveDataSourceSettings(dataSource, settings);
        }

        public static bool SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo)
        {
            return SecurityDataSource != null && SecurityDataSource.SaveTwoFactorInfo(userSecurityEntityID, twoFactorInfo);
        }

        public static void SetResetTwoFactor(string userID, bool resetTwoFactor)
        {
            SecurityDataSource?.SetResetTwoFactor(userID, resetTwoFactor);
        }

        public static ServerUserType[] SupportedServerUserTypes()
        {
            var manager = DefaultManager;
            if (manager != null)
            {
                return manager.SupportedServerUserTypes();
            }

            return SecurityDataSource?.SupportedServerUserTypes() ?? new ServerUserType[0];
        }

        public static SaveDataRowResult UnlockUsers(string[] users)
        {
            if (!IsAdministrator || SecurityDataSource == null)
            {
                return SaveDataRowResult.Failed;
            }

            return SecurityDataSource.UnlockUsers(users);
        }

        public static bool UpdateUserName(UserEntity user)
        {
            return IsAdministrator && SecurityDataSource != null && SecurityDataSource.UpdateUserName(user);
        }

        public static bool ValidateUserName(string userName, bool isWindowsAuthentication, bool isNew)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                return false;
            }

            return SecurityDataSource == null || SecurityDataSource.ValidateUserName(userName, isWindowsAuthentication, isNew);
        }

        #endregion

        #region Private

        /// <summary>
        /// Whether the current data source manages the users and their rights.
        /// </summary>
        private static bool IsSecurityEnabled => SecurityDataSource?.IsSupported == true;

        private static GroupInfoEntity[] GetGroupInfos()
        {
            var security = SecurityDataSource;
            if (security == null || !security.IsSupported)
            {
                return new GroupInfoEntity[0];
            }

            return security.GetGroupInfos() ?? new GroupInfoEntity[0];
        }

        private static Connection FindGroup(string group)
        {
            return string.IsNullOrEmpty(group) ? null : ConnectionManager.FindConnectionGroup(group);
        }

        private static string DescribePermissions(Connection connection, bool userRight)
        {
            if (!IsSecurityEnabled)
            {
                return "Everyone";
            }

            if (!userRight)
            {
                return "Administrators";
            }

            return SecurityRoleManager.FormatRoles(new[] { SecurityRoleManager.GetInheritedAccessInfo(connection, SecurityRoleRight.AttachmentView).RoleOverride.ToString() });
        }

        #endregion
    }
}
