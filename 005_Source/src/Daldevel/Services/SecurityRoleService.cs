/*
 * Answers per-connection permission questions by forwarding each to the SecurityRoleManager type,
 * and also formats role lists and checks role membership. The class has no fields, so every answer
 * reflects the manager at the time of the call. Most checks take a Connection; HasAccess also has
 * an overload that takes only a data source right.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Business;

using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class SecurityRoleService : ISecurityRoleService
    {
        public string ServiceName => k.a(11066);

        public bool CanEdit(Connection connection)
        {
            return SecurityRoleManager.CanEdit(connection);
        }

        public bool CanEditSecurity(Connection connection)
        {
            return SecurityRoleManager.CanEditSecurity(connection);
        }

        public bool CanExecuteInventoryReport(Connection connection)
        {
            return SecurityRoleManager.CanExecuteInventoryReport(connection);
        }

        public bool CanExecuteRemoteTools(Connection connection)
        {
            return SecurityRoleManager.CanExecuteRemoteTools(connection);
        }

        public bool CanViewConnectionHistory(Connection connection)
        {
            return SecurityRoleManager.CanViewConnectionHistory(connection);
        }

        public bool CanViewPassword(Connection connection)
        {
            return SecurityRoleManager.CanViewPassword(connection);
        }

        public bool CanViewPasswordHistory(Connection connection)
        {
            return SecurityRoleManager.CanViewPasswordHistory(connection);
        }

        public string FormatRoles(string[] roles)
        {
            return SecurityRoleManager.FormatRoles(roles);
        }

        /// <summary>
        /// Returns an InheritedRoleInfo for one right on one connection, rather than the plain
        /// boolean that HasAccess gives.
        /// </summary>
        public InheritedRoleInfo GetInheritedAccessInfo(Connection connection, SecurityRoleRight right)
        {
            return SecurityRoleManager.GetInheritedAccessInfo(connection, right);
        }

        /// <summary>
        /// Overload with no connection: its right is a SecurityRoleDataSourceRight, a different
        /// type from the per-connection SecurityRoleRight.
        /// </summary>
        public bool HasAccess(SecurityRoleDataSourceRight right)
        {
            return SecurityRoleManager.HasAccess(right);
        }

        public bool HasAccess(Connection connection, SecurityRoleRight right)
        {
            return SecurityRoleManager.HasAccess(connection, right);
        }

        /// <summary>
        /// Passes the role names to check, the user ID string and the user name to the manager
        /// unchanged.
        /// </summary>
        public bool UserHasRole(string[] roles, string userInfoID, string userName)
        {
            return SecurityRoleManager.UserHasRole(roles, userInfoID, userName);
        }

    }
}
