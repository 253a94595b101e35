/*
 * Adapts the static GroupConnectionManager to IGroupConnectionService, forwarding both group
 * queries unchanged and keeping no state between calls.
 */
using System;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The GroupConnectionService is responsible to manage the GroupConnection objects
    /// </summary>
    public class GroupConnectionService : IGroupConnectionService
    {
        #region IService Members

        public string ServiceName
        {
			get
			{
				return nameof(GroupConnectionService);
			}
		}

		#endregion

		#region IGroupConnectionService Members
				
		/// <summary>
		/// These default values apply only when the method is called through a
		/// GroupConnectionService reference. Calls made through the interface use the defaults
		/// declared on the interface.
		/// </summary>
		public List<Connection> GetConnectionGroupList(Connection[] connections, bool showCredentialGroupOnly = false, bool loadCredentialsInSessions = true)
        {
			return GroupConnectionManager.GetConnectionGroupList(connections, showCredentialGroupOnly, loadCredentialsInSessions);
		}

		/// <summary>
		/// includeConnection is passed along with the full list, and its effect on the result is
		/// decided by GroupConnectionManager.
		/// </summary>
		public Connection[] GetAvailableGroups(Connection[] allConnections, Connection includeConnection)
		{
			return GroupConnectionManager.GetAvailableGroups(allConnections, includeConnection);
		}

		#endregion
	}
}
