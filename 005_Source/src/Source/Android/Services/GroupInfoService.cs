/*
 * Exposes group information records through IGroupInfoService by forwarding each call to the
 * static GroupInfoManager, holding no state of its own.
 */
using System;
using System.Data;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;


namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The GroupInfoService is responsible to managed the group informations
    /// </summary>
    public class GroupInfoService : IGroupInfoService
    {
		#region IService Members

		public string ServiceName
		{
			get
			{
				return nameof(GroupInfoService);
			}
		}

		#endregion

		#region IGroupInfoService Members

		public DataTable CreateGroupInfoDataTable()
		{
			return GroupInfoManager.CreateGroupInfoDataTable();
		}

		/// <summary>
		/// The manager's bool result is returned unchanged, so callers must check it rather than
		/// expect an exception.
		/// </summary>
		public bool DeleteGroupInfo(Guid groupInfoID)
		{
			return GroupInfoManager.DeleteGroupInfo(groupInfoID);
		}

		/// <summary>
		/// The caller supplies the ISecurityManager on every call, and this service keeps no
		/// reference to it.
		/// </summary>
		public bool DuplicateExists(string name, Guid existingID, ISecurityManager manager)
		{
			return GroupInfoManager.DuplicateExists(name, existingID, manager);
		}

		public GroupInfoEntity[] GetAllGroupInfos()
		{
			return GroupInfoManager.GetAllGroupInfos();
		}

		/// <summary>
		/// Filters by userInfoID, whereas GetAllGroupInfos takes no filter.
		/// </summary>
		public GroupInfoEntity[] GetGroupInfos(Guid userInfoID)
		{
			return GroupInfoManager.GetGroupInfos(userInfoID);
		}

		#endregion
	}

}
