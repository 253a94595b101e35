/*
 * Holds one permission setting: the right it governs, how that right is resolved, and the users
 * and roles it allows.
 */
using Daldevel.RemoteDesktopManager;

namespace Daldevel.Server.Entities
{
    public class SecurityPermissionEntity
    {
        public SecurityRoleOverride ResolutionMode { get; set; } = default(SecurityRoleOverride);

        /// <summary>
        /// Defaults to an empty array, but the constructor stores whatever array it is given,
        /// including null.
        /// </summary>
        public string[] AllowedUsersAndRoles = new string[] { };

        public SecurityRoleRight Permission { get; set; } = default(SecurityRoleRight);

        public SecurityPermissionEntity() { }

        public SecurityPermissionEntity(string[] allowedUsersAndRoles, SecurityRoleOverride resolutionMode, SecurityRoleRight permission)
        {
            AllowedUsersAndRoles = allowedUsersAndRoles;
            ResolutionMode = resolutionMode;
            Permission = permission;
        }

    }
}
