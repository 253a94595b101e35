using System;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Administers the security groups of the current data source.
    /// </summary>
    public static class GroupInfoManager
    {
        private static readonly object _lock = new object();
        private static GroupInfoEntity[] _groupInfos;

        public static DataTable CreateGroupInfoDataTable()
        {
            var table = new DataTable("GroupInfo");
            table.Columns.Add("ID", typeof(Guid));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Description", typeof(string));
            foreach (var groupInfo in GetAllGroupInfos())
            {
                table.Rows.Add(groupInfo.ID, groupInfo.Name, groupInfo.Description);
            }

            return table;
        }

        public static bool DeleteGroupInfo(Guid groupInfoID)
        {
            var security = SecurityManager.SecurityDataSource;
            if (security == null || !SecurityManager.IsAdministrator || !security.DeleteGroupInfo(groupInfoID))
            {
                return false;
            }

            ResetCache();
            return true;
        }

        /// <summary>
        /// Whether another security group has the name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="existingID">The ID of the group being edited.</param>
        /// <param name="manager">The security manager to ask; the current data source when null.</param>
        public static bool DuplicateExists(string name, Guid existingID, ISecurityManager manager)
        {
            var groupInfos = manager != null ? manager.GetAllGroupInfos() : GetAllGroupInfos();
            return groupInfos != null && groupInfos.Any(g => g.ID != existingID && string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public static GroupInfoEntity[] GetAllGroupInfos()
        {
            lock (_lock)
            {
                if (_groupInfos != null)
                {
                    return _groupInfos;
                }
            }

            var security = SecurityManager.SecurityDataSource;
            var groupInfos = security == null || !security.IsSupported ? new GroupInfoEntity[0] : security.GetGroupInfos() ?? new GroupInfoEntity[0];

            lock (_lock)
            {
                _groupInfos = groupInfos;
            }

            return groupInfos;
        }

        public static GroupInfoEntity[] GetGroupInfos(Guid userInfoID)
        {
            var security = SecurityManager.SecurityDataSource;
            return security == null || !security.IsSupported ? new GroupInfoEntity[0] : security.GetGroupInfos(userInfoID) ?? new GroupInfoEntity[0];
        }

        /// <summary>
        /// The security groups of the current user kept with the offline copy.
        /// </summary>
        public static Guid[] GetOfflineUserGroupInfos()
        {
            var userInfoID = SecurityManager.UserInfoID;
            return userInfoID.HasValue ? SecurityManager.GetUserGroupInfos(userInfoID.Value, true) : new Guid[0];
        }

        /// <summary>
        /// Whether another security group has the name of this one.
        /// </summary>
        public static bool GroupInfoExists(GroupInfoEntity groupInfo)
        {
            return groupInfo != null && DuplicateExists(groupInfo.Name, groupInfo.ID, null);
        }

        public static void ResetCache()
        {
            lock (_lock)
            {
                _groupInfos = null;
            }
        }
    }
}
