/*
 * Forwards role listing, naming, saving and deletion to the RoleManager type. The class holds no
 * state, so every instance works on the same manager.
 */
using System;

using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Services;

using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class RoleService : IRoleService
    {
        public string ServiceName => k.a(11113);

        public bool DeleteRole(RoleEntity role)
        {
            return RoleManager.DeleteRole(role);
        }

        public string[] GetAllRoleNames()
        {
            return RoleManager.GetAllRoleNames();
        }

        public RoleEntity[] GetAllRoles()
        {
            return RoleManager.GetAllRoles();
        }

        /// <summary>
        /// Maps the given role IDs to names in the manager. The ID array is passed on without
        /// checks, including when it is null or empty.
        /// </summary>
        public string[] GetRoleNames(string[] roleIDs)
        {
            return RoleManager.GetRoleNames(roleIDs);
        }

        public SaveDataRowResult SaveRole(RoleEntity role, Guid[] userGroupInfos, SaveRoleElement saveElement)
        {
            return RoleManager.SaveRole(role, userGroupInfos, saveElement);
        }
    }
}
