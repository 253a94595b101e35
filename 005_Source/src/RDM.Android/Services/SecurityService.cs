using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Provide security methods for the sub data source
    /// </summary>
    public class SecurityService : ISecurityService, IService
    {
        /// <summary>
        /// Gets a value indicating whether this instance can add.
        /// </summary>
        /// <value><c>true</c> if this instance can add; otherwise, <c>false</c>.</value>
        public bool AllowAdd
        {
            get { return SecurityManager.AllowAdd; }
        }

        /// <summary>
        /// Gets a value indicating whether [allow delete].
        /// </summary>
        /// <value><c>true</c> if [allow delete]; otherwise, <c>false</c>.</value>
        public bool AllowDelete
        {
            get { return SecurityManager.AllowDelete; }
        }

        /// <summary>
        /// Gets a value indicating whether [allow drag drop].
        /// </summary>
        /// <value><c>true</c> if [allow drag drop]; otherwise, <c>false</c>.</value>
        public bool AllowDragAndDrop
        {
            get { return SecurityManager.AllowDragAndDrop; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can edit.
        /// </summary>
        /// <value><c>true</c> if this instance can edit; otherwise, <c>false</c>.</value>
        public bool AllowEdit
        {
            get { return SecurityManager.AllowEdit; }
        }

        /// <summary>
        /// Gets a value indicating whether [allow offline mode].
        /// </summary>
        /// <value><c>true</c> if [allow offline mode]; otherwise, <c>false</c>.</value>
        public bool AllowOfflineMode
        {
            get { return SecurityManager.AllowOfflineMode; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can send key password.
        /// </summary>
        /// <value><c>true</c> if this instance can send key password; otherwise, <c>false</c>.</value>
        public bool AllowSendKeyPassword
        {
            get { return SecurityManager.AllowSendKeyPassword; }
        }

        /// <summary>
        /// Determines whether this instance can export.
        /// </summary>
        /// <returns><c>true</c> if this instance can export; otherwise, <c>false</c>.</returns>
        public bool CanExport
        {
            get { return SecurityManager.CanExport; }
        }

        /// <summary>
        /// Determines whether this instance can Import.
        /// </summary>
        /// <returns><c>true</c> if this instance can Import; otherwise, <c>false</c>.</returns>
        public bool CanImport
        {
            get { return SecurityManager.CanImport; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can drag and drop items from one data source to another.
        /// </summary>
        /// <value><c>true</c> if this instance can move; otherwise, <c>false</c>.</value>
        public bool CanMove
        {
            get { return SecurityManager.CanMove; }
            
        }

        /// <summary>
        /// Gets a value indicating whether this instance can view informations (such as ids, change log).
        /// </summary>
        /// <value><c>true</c> if this instance can view informations; otherwise, <c>false</c>.</value>
        public bool CanViewInformations
        {
            get { return SecurityManager.CanViewInformations; }
        }

        /// <summary>
        /// Gets the name of the current logged user.
        /// </summary>
        /// <value>The name of the current logged user.</value>
        public string CurrentLoggedUserName
        {
            get { return ConnectionManager.DataSource == null ? string.Empty : ConnectionManager.DataSource.Security.CurrentLoggedUserName; }
        }

        /// <summary>
        /// Gets the name of the current windows user.
        /// </summary>
        /// <value>The name of the current windows user.</value>
        public string CurrentWindowsUserName
        {
            get { return SecurityManager.CurrentWindowsUserName; }
        }

        /// <summary>
        /// What the current security allows
        /// </summary>
        public CustomSecurity CustomSecurity
        {
            get { return SecurityManager.CustomSecurity; }
        }

        /// <summary>
        /// The default manager
        /// </summary>
        public ISecurityManager DefaultManager
        {
            get { return SecurityManager.DefaultManager; }
        }

        /// <summary>
        /// Is the current server supporting the Active Directory role
        /// </summary>
        public bool IsActiveDirectoryRoleSupported
        {
            get { return SecurityManager.IsActiveDirectoryRoleSupported; }
        }

        /// <summary>
        /// Is there a user logged as Administrator?
        /// </summary>
        public bool IsAdministrator
        {
            get { return SecurityManager.IsAdministrator; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is change password allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is change password allowed; otherwise, <c>false</c>.
        /// </value>
        public bool IsChangePasswordAllowed
        {
            get { return SecurityManager.IsChangePasswordAllowed; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is create database login supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is create database login supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsCreateDatabaseLoginSupported
        {
            get { return SecurityManager.IsCreateDatabaseLoginSupported; }
        }

        /// <summary>
        /// Is the current server supporting Custom role?
        /// </summary>
        public bool IsCustomRoleSupported
        {
            get { return SecurityManager.IsCustomRoleSupported; }
        }

        /// <summary>
        /// Is the current data source expired?
        /// </summary>
        public bool IsDataSourceExpired
        {
            get { return SecurityManager.IsDataSourceExpired; }
        }

        /// <summary>
        /// Is the disable user feature supported?
        /// </summary>
        public bool IsDisableUserSupported
        {
            get { return SecurityManager.IsDisableUserSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is fix SQL login supported.
        /// </summary>
        /// <value><c>true</c> if this instance is fix SQL login supported; otherwise, <c>false</c>.</value>
        public bool IsFixSqlLoginSupported
        {
            get { return SecurityManager.IsFixSqlLoginSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is login email supported.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is login email supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoginEmailSupported
        {
            get { return SecurityManager.IsLoginEmailSupported; }
        }

        /// <summary>
        /// Is the maximum user reached
        /// </summary>
        public bool IsMaximumUserReached
        {
            get { return SecurityManager.IsMaximumUserReached; }
        }

        /// <summary>
        /// Is the sub data source in Read/Only mode
        /// </summary>
        public bool IsReadOnly
        {
            get { return SecurityManager.IsReadOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is reset password allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is reset password allowed; otherwise, <c>false</c>.
        /// </value>
        public bool IsResetPasswordAllowed
        {
            get { return SecurityManager.IsResetPasswordAllowed; }
        }

        /// <summary>
        /// Is the current server supporting role?
        /// </summary>
        public bool IsRoleSupported
        {
            get { return SecurityManager.IsRoleSupported; }
        }

        /// <summary>
        /// Is security history supported by the underlying data storage?
        /// </summary>
        public bool IsSecurityHistorySupported
        {
            get { return SecurityManager.IsSecurityHistorySupported; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is SQL windows authentication supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is SQL windows authentication supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsSQLWindowsAuthenticationSupported
        {
            get { return SecurityManager.IsSQLWindowsAuthenticationSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is two factor supported.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is two factor supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsTwoFactorSupported
        {
            get { return SecurityManager.IsTwoFactorSupported; }
        }

        /// <summary>
        /// Is the unlock user feature supported?
        /// </summary>
        public bool IsUnlockUsersSupported
        {
            get { return SecurityManager.IsUnlockUsersSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is user profile phone numbers supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is user profile phone numbers supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserProfilePhoneNumbersSupported
        {
            get { return SecurityManager.IsUserProfilePhoneNumbersSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is user profile supported.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is user profile supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserProfileSupported
        {
            get { return SecurityManager.IsUserProfileSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is user rename supported.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is user rename supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserRenameSupported
        {
            get { return SecurityManager.IsUserRenameSupported; }
        }

        /// <summary>
        /// Is the sub data source in Windows Authentication mode
        /// </summary>
        public bool IsWindowsAuthenticationSupported
        {
            get { return SecurityManager.IsWindowsAuthenticationSupported; }
        }

        /// <summary>
        /// Gets or sets the offline hash.
        /// </summary>
        /// <value>The offline hash.</value>
        public string OfflineHash
        {
            get { return DataSourceManager.DataSource.OfflineEngine.OfflineHash; }
            set { DataSourceManager.DataSource.OfflineEngine.OfflineHash = value; }
        }

        /// <summary>
        /// Gets or sets the name of the offline user.
        /// </summary>
        /// <value>The name of the offline user.</value>
        public string OfflineUserName
        {
            get { return DataSourceManager.DataSource.OfflineEngine.OfflineUserName; }
            set { DataSourceManager.DataSource.OfflineEngine.OfflineUserName = value; }
        }

        /// <summary>
        /// Gets a value indicating whether [reveal password disabled].
        /// </summary>
        /// <value><c>true</c> if [reveal password disabled]; otherwise, <c>false</c>.</value>
        public bool RevealPasswordDisabled
        {
            get { return SecurityManager.RevealPasswordDisabled; }
        }

        /// <summary>
        /// Gets the security sub data source.
        /// </summary>
        public SecuritySubDataSource SecurityDataSource
        {
            get { return SecurityManager.SecurityDataSource; }
        }

        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        public string ServiceName
        {
            get { return "SecurityService"; }
        }

        /// <summary>
        /// Gets the current user info ID.
        /// </summary>
        /// <value>The user info ID.</value>
        public Guid? UserInfoID
        {
            get { return SecurityManager.UserInfoID; }
        }

        /// <summary>
        /// Gets the user info ID value.
        /// </summary>
        /// <value>The user info ID value.</value>
        public string UserInfoIDValue
        {
            get { return SecurityManager.UserInfoIDValue; }
        }

        /// <summary>
        /// Determines whether this instance [can reveal password] the specified connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="dontCheckConnection">if set to <c>true</c> [dont check connection].</param>
        /// <returns><c>true</c> if this instance [can reveal password] the specified connection; otherwise, <c>false</c>.</returns>
        public bool AllowRevealPassword(Connection connection, bool dontCheckConnection = false)
        {
            return SecurityManager.AllowRevealPassword(connection, dontCheckConnection);
        }

        /// <summary>
        /// Indicates if we can add a connection
        /// </summary>
        /// <param name="connection">The connection to add</param>
        /// <returns></returns>
        public CanSaveResult CanAdd(Connection connection) { return SecurityManager.CanAdd(connection); }

        /// <summary>
        /// Indicates if we can add a connection in a specified group
        /// </summary>
        /// <param name="group">The group</param>
        public CanSaveResult CanAddInGroup(string group) { return SecurityManager.CanAddInGroup(group); }

        /// <summary>
        /// Determines whether this instance [can delete] the specified connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns><c>true</c> if this instance [can delete] the specified connection; otherwise, <c>false</c>.</returns>
        public CanSaveResult CanDelete(Connection connection) { return SecurityManager.CanDelete(connection); }

        /// <summary>
        /// Determines whether this instance [can delete] the specified connections.
        /// </summary>
        /// <param name="connections">The connections.</param>
        /// <returns><c>true</c> if this instance [can delete] the specified connections; otherwise, <c>false</c>.</returns>
        public bool CanDelete(Connection[] connections) { return SecurityManager.CanDelete(connections); }

        /// <summary>
        /// Determines whether this instance [can delete in group] the specified connection.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns>CanSaveResult.</returns>
        public CanSaveResult CanDeleteInGroup(string group) { return SecurityManager.CanDeleteInGroup(group); }

        /// <summary>
        /// Indicates if we can edit a connection
        /// </summary>
        /// <param name="connection">The connection to edit</param>
        /// <returns></returns>
        public CanSaveResult CanEdit(Connection connection) { return SecurityManager.CanEdit(connection); }

        /// <summary>
        /// Determines whether this instance [can edit in group] the specified connection.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns><c>true</c> if this instance [can edit in group] the specified connection; otherwise, <c>false</c>.</returns>
        public CanSaveResult CanEditInGroup(string group) { return SecurityManager.CanEditInGroup(group); }

        /// <summary>
        /// Determines whether this instance [can view password] the specified connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns><c>true</c> if this instance [can view password] the specified connection; otherwise, <c>false</c>.</returns>
        public bool CanViewPassword(Connection connection) { return SecurityManager.CanViewPassword(connection); }

        /// <summary>
        /// Determines whether the specified item can have an add option
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="isRoot">Tells if the connection is the root connection</param>
        /// <returns></returns>
        public bool EnableAdd(Connection connection, bool isRoot) { return SecurityManager.EnableAdd(connection, isRoot); }

        /// <summary>
        /// Determines whether the specified connection enable delete.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns><c>true</c> if the specified connection enable delete; otherwise, <c>false</c>.</returns>
        public bool EnableDelete(Connection connection) { return SecurityManager.EnableDelete(connection); }

        /// <summary>
        /// Determines whether the specified item can have an edit option
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public bool EnableEdit(Connection connection) { return SecurityManager.EnableEdit(connection); }

        /// <summary>
        /// Fixes the login of the specified user.
        /// </summary>
        /// <param name="user">The USER.</param>
        /// <returns><c>true</c> if specified user fixed, <c>false</c> otherwise</returns>
        public bool FixSqlLogin(UserEntity user) { return SecurityManager.FixSqlLogin(user); }

        /// <summary>
        /// Returns the current logged in user.
        /// </summary>
        /// <returns>The current logged in user.</returns>
        public UserEntity GetCurrentLoggedInUser() { return SecurityManager.GetCurrentLoggedInUser(); }

        /// <summary>
        /// Gets the delete permissions.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>Returns a string containing what the current user can delete within a connection</returns>
        public string GetDeletePermissions(Connection connection) { return SecurityManager.GetDeletePermissions(connection); }

        /// <summary>
        /// Gets the edit permissions.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>Returns a string containing what the current user can edit within a connection</returns>
        public string GetEditPermissions(Connection connection) { return SecurityManager.GetEditPermissions(connection); }

        /// <summary>
        /// Gets the name of the security group name.
        /// </summary>
        /// <param name="securityId">The security id.</param>
        /// <param name="groupInfos">The group infos.</param>
        /// <returns>System.String.</returns>
        public string GetSecurityGroupName(string securityId, GroupInfoEntity[] groupInfos) { return SecurityManager.GetSecurityGroupName(securityId, groupInfos); }

        /// <summary>
        /// Gets the name of the security group.
        /// </summary>
        /// <param name="securityId">The security id.</param>
        /// <param name="groupInfos">The group infos.</param>
        /// <returns>System.String.</returns>
        public string GetSecurityGroupName(Guid securityId, GroupInfoEntity[] groupInfos) { return SecurityManager.GetSecurityGroupName(securityId, groupInfos); }

        /// <summary>
        /// Gets the security group names.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>System.String.</returns>
        public string GetSecurityGroupNames(Connection connection, string separator = ", ") { return SecurityManager.GetSecurityGroupNames(connection, separator); }

        /// <summary>
        /// Gets the two factor info.
        /// </summary>
        /// <param name="userInfoID">The user info ID.</param>
        /// <returns>TwoFactorInfo.</returns>
        public TwoFactorInfo GetTwoFactorInfo(Guid userInfoID) 
        {
            return SecurityManager.GetTwoFactorInfo(userInfoID);
        }

        /// <summary>
        /// Gets the user group infos.
        /// </summary>
        /// <param name="userInfoID">The user info ID.</param>
        /// <returns>System.Guid[].</returns>
        public Guid[] GetUserGroupInfos(Guid userInfoID) { return SecurityManager.GetUserGroupInfos(userInfoID, true); }

        /// <summary>
        /// Gets the user group infos for administration. Columns: Username, GroupinfoID, GroupName
        /// </summary>
        /// <returns>System.Data.DataTable.</returns>
        public DataTable GetUserGroupInfosForAdministration() { return SecurityManager.GetUserGroupInfosForAdministration(); }

        /// <summary>
        /// Gets the users locked.
        /// </summary>
        /// <returns>System.String[].</returns>
        public string[] GetUsersLocked() { return SecurityManager.GetUsersLocked(); }

        /// <summary>
        /// Gets the view permissions.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>Returns a string containing what the current user can view within a connection</returns>
        public string GetViewPermissions(Connection connection) { return SecurityManager.GetViewPermissions(connection); }

        /// <summary>
        /// Determines whether [has security management].
        /// </summary>
        /// <returns><c>true</c> if [has security management]; otherwise, <c>false</c>.</returns>
        public bool HasSecurityManagement() { return SecurityManager.HasSecurityManagement(); }

        /// <summary>
        /// Determines whether [is denied] [the specified security group].
        /// </summary>
        /// <param name="securityGroup">The security group.</param>
        /// <param name="isAdministrator">if set to <c>true</c> [is administrator].</param>
        /// <param name="denyList">The deny list.</param>
        /// <returns><c>true</c> if [is denied] [the specified security group]; otherwise, <c>false</c>.</returns>
        public bool IsDenied(string securityGroup, bool isAdministrator, IEnumerable<string> denyList) { return SecurityManager.IsDenied(securityGroup, isAdministrator, denyList); }

        /// <summary>
        /// Resets the password.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="newPassword">The new password.</param>
        /// <returns><c>true</c> if the password was successfully reset, <c>false</c> otherwise</returns>
        public bool ResetPassword(UserEntity user, string newPassword) { return SecurityManager.ResetPassword(user, newPassword); }

        /// <summary>
        /// Saves the two factor info.
        /// </summary>
        /// <param name="userSecurityEntityID">The user security entity ID.</param>
        /// <param name="twoFactorInfo">The two factor info.</param>
        /// <returns><c>true</c> if successfully saved [the specified two factor info]; otherwise, <c>false</c>.</returns>
        public bool SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo)
        {
            return SecurityManager.SaveTwoFactorInfo(userSecurityEntityID, twoFactorInfo);
        }

        /// <summary>
        /// Sets the reset two factor.
        /// </summary>
        /// <param name="userID">The user ID.</param>
        /// <param name="resetTwoFactor">The reset two factor.</param>
        public void SetResetTwoFactor(string userID, bool resetTwoFactor)
        {
            SecurityManager.SetResetTwoFactor(userID, resetTwoFactor);
        }

        /// <summary>
        /// Gets the supported server user types.
        /// </summary>
        /// <returns>ServerUserType[].</returns>
        public ServerUserType[] SupportedServerUserTypes()
        {
            return SecurityManager.SupportedServerUserTypes();
        }

        /// <summary>
        /// Unlocks the users.
        /// </summary>
        /// <param name="users">The users.</param>
        /// <returns>The result of the unlock operation.</returns>
        public SaveDataRowResult UnlockUsers(string[] users) { return SecurityManager.UnlockUsers(users); }

        /// <summary>
        /// Updates the name of the user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns><c>true</c> if we successfully updated the user name, <c>false</c> otherwise</returns>
        public bool UpdateUserName(UserEntity user) { return SecurityManager.UpdateUserName(user); }

        /// <summary>
        /// Determines whether [has access] the specific mode of the specified user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="hasAccessMode">The has access mode.</param>
        /// <returns><c>true</c> if the specified user has access; otherwise, <c>false</c>.</returns>
        public bool UserHasAccess(UserEntity user, UserHasAccessMode hasAccessMode) { return SecurityManager.UserHasAccess(user, hasAccessMode); }

        /// <summary>
        /// Validates the name of the user.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="isWindowsAuthentication">if set to <c>true</c> [is windows authentication].</param>
        /// <param name="isNew">if set to <c>true</c> [is new].</param>
        /// <returns><c>true</c> if the user name is valid, <c>false</c> otherwise</returns>
        public bool ValidateUserName(string userName, bool isWindowsAuthentication, bool isNew) { return SecurityManager.ValidateUserName(userName, isWindowsAuthentication, isNew); }
    }
}
