/*
 * Supplies the group-specific behaviour of a connection type by overriding
 * BaseConnectionTypeService's members for GroupConnectionType and GroupConnectionTypeDescriptor,
 * handing each operation to the static GroupConnectionTypeManager. The class has no fields, so
 * descriptor lookup and the host, domain, user name and password getters and setters all work on
 * the Connection objects or strings passed in. The members beyond the base class deal with group
 * names, parent and inherited groups, and the multi-group list of a connection.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The GroupConnectionTypeService is responsible to define all the custom behaviors for the specific connection type
    /// </summary>
    public class GroupConnectionTypeService : BaseConnectionTypeService<GroupConnectionType, GroupConnectionTypeDescriptor>, IGroupConnectionTypeService
    {
        #region IService Members

		/// <summary>
		/// Overrides the base class's ServiceName with this class's own name, produced by nameof.
		/// </summary>
		public override string ServiceName
		{
			get
			{
				return nameof(GroupConnectionTypeService);
			}
		}

		#endregion

		#region IGroupConnectionTypeService Members

		/// <summary>
		/// Typed as the general IConnectionTypeDescriptor array, although Find below returns the
		/// group-specific descriptor type.
		/// </summary>
		public override IConnectionTypeDescriptor[] Descriptors
		{
			get
			{
				return GroupConnectionTypeManager.Descriptors;
			}
		}

		/// <summary>
		/// Returns nothing, so any effect lands on the connection object or inside the manager.
		/// </summary>
		public void EnsureNonVirtualGroup(Connection connection)
		{
			GroupConnectionTypeManager.EnsureNonVirtualGroup(connection);
		}


		public override GroupConnectionTypeDescriptor Find(GroupConnectionType connectionType, string connectionSubType)
		{
			return GroupConnectionTypeManager.Find(connectionType, connectionSubType);
		}
		
		public override string GetHost(Connection connection)
		{
			return GroupConnectionTypeManager.GetHost(connection);
		}

		public override string GetHostDomain(Connection connection, bool resolving = true)
		{
			return GroupConnectionTypeManager.GetHostDomain(connection);
		}
		public override string GetHostPassword(Connection connection, bool resolving = true)
		{
			return GroupConnectionTypeManager.GetHostPassword(connection);
		}

		public override string GetHostUserName(Connection connection, bool resolving = true)
		{
			return GroupConnectionTypeManager.GetHostUserName(connection);
		}

		public override string GetHostWithPort(Connection connection)
		{
			return GroupConnectionTypeManager.GetHostWithPort(connection);
		}

		/// <summary>
		/// Always passes false as the manager's third argument, so that option cannot be turned on
		/// through this service. includeParent is passed through as given.
		/// </summary>
		public Connection[] GetInheritedGroups(Connection connection, bool includeParent)
		{
			return GroupConnectionTypeManager.GetInheritedGroups(connection, includeParent, false);
		}

		/// <summary>
		/// All parsing of groupName is done by the manager. This member only returns its array.
		/// </summary>
		public string[] GetMultiGroups(string groupName)
		{
			return GroupConnectionTypeManager.GetMultiGroups(groupName);
		}

		public string GetParentGroup(string group)
		{
			return GroupConnectionTypeManager.GetParentGroup(group);
		}
		public string GetTypeID(GroupConnectionType connectionType, string connectionSubType)
		{
			return GroupConnectionTypeManager.GetTypeID(connectionType, connectionSubType);
		}

		public bool IsCrossDepartment(string groupName)
		{
			return GroupConnectionTypeManager.IsCrossDepartment(groupName);
		}

		public override void SetHost(Connection connection, string host)
		{
			GroupConnectionTypeManager.SetHost(connection, host);
		}
	
		public override void SetHostDomain(Connection connection, string domain)
		{
			GroupConnectionTypeManager.SetHostDomain(connection, domain);
		}

		/// <summary>
		/// This is the only setter here that returns a result: the manager's bool is passed back
		/// unchanged.
		/// </summary>
		public override bool SetHostPassword(Connection connection, string password)
		{
			return GroupConnectionTypeManager.SetHostPassword(connection, password);
		}

		public override void SetHostUserName(Connection connection, string userName)
		{
			GroupConnectionTypeManager.SetHostUserName(connection, userName);
		}
		public override void SetHostWithPort(Connection connection, string host)
		{
			GroupConnectionTypeManager.SetHostWithPort(connection, host);
		}

		/// <summary>
		/// Returns nothing, so the outcome is visible only through currentConnection or the manager
		/// afterwards.
		/// </summary>
		public void SetMultiGroups(Connection currentConnection, string[] groupList)
		{
			GroupConnectionTypeManager.SetMultiGroups(currentConnection, groupList);
		}

		/// <summary>
		/// SplitGroup returns group names as strings.
		/// </summary>
		public string[] SplitGroup(string groupName)
		{
			return GroupConnectionTypeManager.SplitGroup(groupName);
		}
		/// <summary>
		/// Works on the same kind of group name as SplitGroup but returns Connection objects.
		/// allowNull and isPrivateVaultConnection are passed through unchanged, and
		/// isPrivateVaultConnection defaults to false.
		/// </summary>
		public Connection[] SplitInGroupConnections(string groupName, bool allowNull, bool isPrivateVaultConnection = false)
		{
			return GroupConnectionTypeManager.SplitInGroupConnections(groupName, allowNull, isPrivateVaultConnection);
		}
		#endregion
	}
}
