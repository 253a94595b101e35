using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Administers the users of the current data source, and logs the changes.
    /// </summary>
    public static class UserManager
    {
        private static readonly object _lock = new object();
        private static UserEntity[] _users;

        public static DataTable CreateUserInfoDataTable()
        {
            var table = new DataTable("UserInfo");
            table.Columns.Add("ID", typeof(Guid));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("IsAdministrator", typeof(bool));
            foreach (var user in GetAllUsers(true).Where(u => u.UserSecurity != null))
            {
                table.Rows.Add(user.UserSecurity.ID, user.UserSecurity.Name, user.UserSecurity.IsAdministrator);
            }

            return table;
        }

        public static bool DeleteUser(UserEntity user)
        {
            var security = SecurityManager.SecurityDataSource;
            if (user == null || security == null || !SecurityManager.IsAdministrator || !security.DeleteUser(user))
            {
                return false;
            }

            ResetCache();
            LogManager.LogUserDeleted(user);
            return true;
        }

        /// <summary>
        /// The users of the current data source.
        /// </summary>
        /// <param name="useCache">Reuses the users read before.</param>
        public static UserEntity[] GetAllUsers(bool useCache)
        {
            lock (_lock)
            {
                if (useCache && _users != null)
                {
                    return _users;
                }
            }

            var security = SecurityManager.SecurityDataSource;
            var users = security == null || !security.IsSupported ? new UserEntity[0] : security.GetUsers() ?? new UserEntity[0];

            lock (_lock)
            {
                _users = users;
            }

            return users;
        }

        public static string GetUserNameByUserInfoID(Guid userInfoID)
        {
            return GetAllUsers(true).FirstOrDefault(u => u.UserSecurity != null && u.UserSecurity.ID == userInfoID)?.UserSecurity.Name ?? string.Empty;
        }

        /// <summary>
        /// The user names (sorted) and their ID.
        /// </summary>
        public static List<KeyValuePair<string, Guid>> GetUserNamesForComboBox()
        {
            return GetAllUsers(true)
                .Where(u => u.UserSecurity != null)
                .OrderBy(u => u.UserSecurity.Name, StringComparer.CurrentCultureIgnoreCase)
                .Select(u => new KeyValuePair<string, Guid>(u.UserSecurity.Name, u.UserSecurity.ID))
                .ToList();
        }

        public static SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SecuritySubDataSource.SaveUserInfoCustomData customData, Guid[] userGroupInfos, SaveUserElement saveElement)
        {
            var security = SecurityManager.SecurityDataSource;
            if (user == null || security == null || !SecurityManager.IsAdministrator)
            {
                return SaveDataRowResult.Failed;
            }

            var result = security.SaveUser(user, editMode, password, customData, userGroupInfos, saveElement);
            if (IsSaved(result))
            {
                ResetCache();
                if (editMode)
                {
                    LogManager.LogUserEdited(user);
                }
                else
                {
                    LogManager.LogUserAdded(user, null);
                }
            }

            return result;
        }

        /// <summary>
        /// Whether another user has the name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="existingID">The ID of the user being edited.</param>
        /// <param name="manager">The security manager to ask; the current data source when null.</param>
        public static bool UserInfoDuplicateExists(string name, string existingID, ISecurityManager manager)
        {
            var users = manager != null ? manager.GetAllUsers(false) : GetAllUsers(false);
            return users != null && users.Any(u => u.UserSecurity != null
                && string.Equals(u.UserSecurity.Name, name, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(u.UserSecurity.ID.ToString(), existingID, StringComparison.OrdinalIgnoreCase));
        }

        internal static bool IsSaved(SaveDataRowResult result)
        {
            return result != SaveDataRowResult.Failed && result != SaveDataRowResult.Failure && result != SaveDataRowResult.Error
                && result != SaveDataRowResult.NoItemSaved && result != SaveDataRowResult.NothingToDo;
        }

        private static void ResetCache()
        {
            lock (_lock)
            {
                _users = null;
            }
        }
    }
}
