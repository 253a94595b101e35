using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Common
{
    /// <summary>
    /// The rights of the current user on the security groups of the data source.
    /// </summary>
    public static class SecurityGroupManager
    {
        public static bool CanAdd(Guid securityGroupId)
        {
            return SecurityManager.AllowAdd && IsMember(securityGroupId);
        }

        public static bool CanDelete(Guid securityGroupId)
        {
            return SecurityManager.AllowDelete && IsMember(securityGroupId);
        }

        public static CanSaveResult CanDeleteInGroup(string group)
        {
            return SecurityManager.CanDeleteInGroup(group);
        }

        public static bool CanEdit(Guid securityGroupId)
        {
            return SecurityManager.AllowEdit && IsMember(securityGroupId);
        }

        /// <summary>
        /// Gives each security group the rights a user has on it: all of them for an administrator, else the rights of
        /// the user on the groups he belongs to and none on the others.
        /// </summary>
        public static void FillGroupInfoAttributes(GroupInfoEntity[] groupInfos, bool isAdministrator, CustomSecurity customSecurityInfo, List<Guid> userGroupInfos, bool canAdd, bool canEdit, bool canDelete)
        {
            if (groupInfos == null)
            {
                return;
            }

            foreach (var groupInfo in groupInfos)
            {
                var member = isAdministrator || (userGroupInfos != null && userGroupInfos.Contains(groupInfo.ID));
                groupInfo.CanAdd = isAdministrator || (member && canAdd);
                groupInfo.CanEdit = isAdministrator || (member && canEdit);
                groupInfo.CanDelete = isAdministrator || (member && canDelete);
            }
        }

        private static bool IsMember(Guid securityGroupId)
        {
            if (securityGroupId == Guid.Empty || SecurityManager.IsAdministrator)
            {
                return true;
            }

            var userInfoID = SecurityManager.UserInfoID;
            return userInfoID.HasValue && SecurityManager.HasAccess(securityGroupId.ToString(), SecurityManager.GetUserGroupInfos(userInfoID.Value, true));
        }
    }
}
