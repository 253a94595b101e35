/*
 * Forwards security group permission checks and attribute filling to the SecurityGroupManager
 * type. Most checks take a group Guid. CanDeleteInGroup instead takes a string and returns a
 * CanSaveResult rather than a bool.
 */
using System;
using System.Collections.Generic;

using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Business;

using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class SecurityGroupService : ISecurityGroupService
    {
        public string ServiceName => k.a(11015);

        public bool CanAdd(Guid securityGroupId)
        {
            return SecurityGroupManager.CanAdd(securityGroupId);
        }

        public bool CanDelete(Guid securityGroupId)
        {
            return SecurityGroupManager.CanDelete(securityGroupId);
        }

        public CanSaveResult CanDeleteInGroup(string group)
        {
            return SecurityGroupManager.CanDeleteInGroup(group);
        }

        public bool CanEdit(Guid securityGroupId)
        {
            return SecurityGroupManager.CanEdit(securityGroupId);
        }

        /// <summary>
        /// Returns nothing, so any result appears in the passed groupInfos array, the
        /// userGroupInfos list or manager state. The permission flags are supplied by the caller,
        /// not looked up here.
        /// </summary>
        public void FillGroupInfoAttributes(GroupInfoEntity[] groupInfos, bool isAdministrator, CustomSecurity customSecurityInfo, List<Guid> userGroupInfos, bool canAdd, bool canEdit, bool canDelete)
        {
            SecurityGroupManager.FillGroupInfoAttributes(groupInfos, isAdministrator, customSecurityInfo, userGroupInfos, canAdd, canEdit, canDelete);
        }
    }
}
