using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Administers the roles of the current data source, and logs the changes.
    /// </summary>
    public static class RoleManager
    {
        private static readonly object _lock = new object();
        private static RoleEntity[] _roles;

        public static bool DeleteRole(RoleEntity role)
        {
            var security = SecurityManager.SecurityDataSource;
            if (role == null || security == null || !SecurityManager.IsAdministrator || !security.DeleteRole(role))
            {
                return false;
            }

            ResetCache();
            LogManager.LogRoleDeleted(role);
            return true;
        }

        public static string[] GetAllRoleNames()
        {
            return GetAllRoles().Select(r => r.UserSecurity?.Name).Where(n => !string.IsNullOrEmpty(n)).ToArray();
        }

        public static RoleEntity[] GetAllRoles()
        {
            lock (_lock)
            {
                if (_roles != null)
                {
                    return _roles;
                }
            }

            var security = SecurityManager.SecurityDataSource;
            var roles = security == null || !security.IsSupported ? new RoleEntity[0] : security.GetRoles() ?? new RoleEntity[0];

            lock (_lock)
            {
                _roles = roles;
            }

            return roles;
        }

        /// <summary>
        /// The names of the roles whose ID is in the list; an unknown ID is kept as is.
        /// </summary>
        public static string[] GetRoleNames(string[] roleIDs)
        {
            if (roleIDs == null)
            {
                return new string[0];
            }

            var roles = GetAllRoles();
            return roleIDs
                .Select(id => roles.FirstOrDefault(r => r.UserSecurity != null && string.Equals(r.UserSecurity.ID.ToString(), id, StringComparison.OrdinalIgnoreCase))?.UserSecurity.Name ?? id)
                .ToArray();
        }

        public static void ResetCache()
        {
            lock (_lock)
            {
                _roles = null;
            }
        }

        /// <summary>
        /// Whether another role has the name of this one.
        /// </summary>
        public static bool RoleExists(RoleEntity role)
        {
            if (role?.UserSecurity == null)
            {
                return false;
            }

            return GetAllRoles().Any(r => r.UserSecurity != null
                && r.UserSecurity.ID != role.UserSecurity.ID
                && string.Equals(r.UserSecurity.Name, role.UserSecurity.Name, StringComparison.OrdinalIgnoreCase));
        }

        public static SaveDataRowResult SaveRole(RoleEntity role, Guid[] userGroupInfos, SaveRoleElement saveElement)
        {
            var security = SecurityManager.SecurityDataSource;
            if (role?.UserSecurity == null || security == null || !SecurityManager.IsAdministrator)
            {
                return SaveDataRowResult.Failed;
            }

            var isNew = GetAllRoles().All(r => r.UserSecurity == null || r.UserSecurity.ID != role.UserSecurity.ID);
            var result = security.SaveRole(role, userGroupInfos, saveElement);
            if (UserManager.IsSaved(result))
            {
                ResetCache();
                if (isNew)
                {
                    LogManager.LogRoleAdded(role);
                }
                else
                {
                    LogManager.LogRoleEdited(role);
                }
            }

            return result;
        }
    }
}
