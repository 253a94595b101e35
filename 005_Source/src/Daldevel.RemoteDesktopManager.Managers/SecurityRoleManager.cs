using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Answers the entry permission questions. An entry keeps the permission of its folder ("Default") unless it
    /// overrides it: no lockdown or edit and view (everyone), read only (view only), custom (the administrators here);
    /// the root keeps the data source default (locked down by default or not).
    /// Administrators and data sources without security management have every right.
    /// </summary>
    public static class SecurityRoleManager
    {
        /// <summary>
        /// Whether the current data source manages the roles of its users.
        /// </summary>
        public static bool IsSupported => SecurityManager.SecurityDataSource?.IsSupported == true && SecurityManager.SecurityDataSource.IsUserRoleSupported;

        public static bool CanEdit(Connection connection)
        {
            return IsAllowed(connection, true);
        }

        /// <summary>
        /// Changing the permissions of an entry is an administrator right.
        /// </summary>
        public static bool CanEditSecurity(Connection connection)
        {
            return SecurityManager.IsAdministrator;
        }

        public static bool CanExecute(Connection connection)
        {
            return IsAllowed(connection, false);
        }

        public static bool CanExecuteInventoryReport(Connection connection)
        {
            return IsAllowed(connection, false);
        }

        public static bool CanExecuteRemoteTools(Connection connection)
        {
            return IsAllowed(connection, true);
        }

        public static bool CanViewConnectionHistory(Connection connection)
        {
            return IsAllowed(connection, false);
        }

        public static bool CanViewPassword(Connection connection)
        {
            return IsAllowed(connection, false);
        }

        public static bool CanViewPasswordHistory(Connection connection)
        {
            return IsAllowed(connection, true);
        }

        /// <summary>
        /// Removes the entries the user may not see.
        /// </summary>
        public static Connection[] FilterSecurity(Connection[] connections)
        {
            return connections?.Where(c => IsAllowed(c, false)).ToArray();
        }

        public static string FormatRoles(string[] roles)
        {
            return roles == null ? string.Empty : string.Join(", ", roles.Where(r => !string.IsNullOrEmpty(r)));
        }

        /// <summary>
        /// Returns the entry whose permission applies to <paramref name="connection"/> and that permission.
        /// </summary>
        public static InheritedRoleInfo GetInheritedAccessInfo(Connection connection, SecurityRoleRight right)
        {
            for (var current = connection; current != null; current = current.Parent)
            {
                var roleOverride = current.Security?.RoleOverride ?? SecurityRoleOverride.Default;
                if (roleOverride != SecurityRoleOverride.Default)
                {
                    return new InheritedRoleInfo { Connection = current, RoleOverride = roleOverride };
                }
            }

            return new InheritedRoleInfo { Connection = null, RoleOverride = SecurityRoleOverride.Default };
        }

        public static bool HasAccess(Connection connection, SecurityRoleRight right)
        {
            return IsAllowed(connection, right != SecurityRoleRight.AttachmentView);
        }

        /// <summary>
        /// The data source rights (settings, administration) belong to the administrators.
        /// </summary>
        public static bool HasAccess(SecurityRoleDataSourceRight right)
        {
            return SecurityManager.IsAdministrator;
        }

        /// <summary>
        /// Whether the user (by ID or name), or one of the roles of the current user, is in the list.
        /// </summary>
        public static bool UserHasRole(string[] roles, string userInfoID, string userName)
        {
            if (roles == null || roles.Length == 0)
            {
                return false;
            }

            Func<string, bool> isListed = value => !string.IsNullOrEmpty(value) && roles.Any(r => string.Equals(r, value, StringComparison.OrdinalIgnoreCase));
            if (isListed(userInfoID) || isListed(userName))
            {
                return true;
            }

            var currentUser = SecurityManager.GetCurrentLoggedInUser();
            var isCurrentUser = currentUser?.UserSecurity != null
                && (string.Equals(currentUser.UserSecurity.ID.ToString(), userInfoID, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(currentUser.UserSecurity.Name, userName, StringComparison.OrdinalIgnoreCase));

            return isCurrentUser && currentUser.Groups != null && currentUser.Groups.Any(isListed);
        }

        private static bool IsAllowed(Connection connection, bool modify)
        {
            if (SecurityManager.SecurityDataSource?.IsSupported != true || SecurityManager.IsAdministrator)
            {
                return true;
            }

            if (connection == null)
            {
                return !modify || SecurityManager.AllowEdit;
            }

            switch (GetInheritedAccessInfo(connection, SecurityRoleRight.AttachmentView).RoleOverride)
            {
                case SecurityRoleOverride.NoLockdown:
                case SecurityRoleOverride.AllowEditAndView:
                    return true;
                case SecurityRoleOverride.ForceReadOnly:
                    return !modify;
                case SecurityRoleOverride.Custom:
                    return false;
                default:
                    return DataSourceManager.DataSourceSettings?.IsLockedDownByDefault != true;
            }
        }
    }
}
