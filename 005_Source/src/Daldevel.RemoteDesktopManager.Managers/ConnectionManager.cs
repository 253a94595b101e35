/*
 * Answers questions about connection entries for the rest of the program: which ones are sessions,
 * tools or VPNs, whether a set of selected connections may be closed, focused, edited, logged off
 * or scripted, and how new entries are built. The checks ask OpenedConnectionManager whether an
 * entry is open and read SecurityManager and the global Option instance, so their answers change
 * with that state. The creation methods all go through CreateConnectionInstance, which either
 * returns a default template or a bare Connection given type defaults.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		public static Connection[] Sessions
		{
			get
			{
				// A failure while filtering is logged and turned into an empty array, so callers
				// of these getters always get an array and never an exception or null.
				try
				{
					return Connections.Where(e => e.IsSession).ToArray();
				}
				catch (Exception ex)
				{
					LogManager.LogDebug(ex, false);
					return new Connection[0];
				}
			}
		}

		public static Connection[] SessionTools
		{
			get
			{
				try
				{
					// Unlike Sessions, which reads Connections, this getter and VPNs filter
					// connectionCache.ConnectionCache directly.
					return connectionCache.ConnectionCache.Where(e => e.IsSessionTool).ToArray();
				}
				catch (Exception ex)
				{
					LogManager.LogDebug(ex, false);
					return new Connection[0];
				}
			}
		}

		public static Connection[] VPNs
		{
			get
			{
				try
				{
					return connectionCache.ConnectionCache.Where(e => e.IsVPN).ToArray();
				}
				catch (Exception ex)
				{
					LogManager.LogDebug(ex, false);
					return new Connection[0];
				}
			}
		}

		public static Connection[] QuickScriptSupportedOnly
		{
			get
			{
				try
				{
					return new Connection[0];
				}
				catch (Exception ex)
				{
					LogManager.LogDebug(ex, false);
					return new Connection[0];
				}
			}
		}

		public static int SessionCount
		{
			get { return sessionCount; }
			// The setters are private, so only code inside ConnectionManager can change these
			// counts.
			private set { sessionCount = value; }
		}

		public static int SessionScriptToolCount
		{
			get { return sessionScriptToolCount; }
			private set { sessionScriptToolCount = value; }
		}

		public static int SubConnectionCount
		{
			get { return subConnectionCount; }
			private set { subConnectionCount = value; }
		}

		/// <summary>
		/// Entries are equal if they are the same instance, or if both DataSourceID and ID match
		/// and either entry has no groups or both have the same GroupMain; for example, matching
		/// IDs with groups "A" and "B" give false, while the same IDs with one entry ungrouped give
		/// true.
		/// </summary>
		public static bool AreEquals(Connection c1, Connection c2)
		{
			if (c1 == null || c2 == null)
			{
				return false;
			}

			if (c1 == c2)
			{
				return true;
			}

			if (c1.DataSourceID != c2.DataSourceID || c1.ID != c2.ID)
			{
				return false;
			}

			if (c1.Groups.Length == 0 || c2.Groups.Length == 0)
			{
				return true;
			}

			return c1.GroupMain == c2.GroupMain;
		}

		public static bool CanCloseConnection(Connection connection)
		{
			return CanCloseConnection(new Connection[] { connection });
		}

		/// <summary>
		/// Only the first entry decides the answer: it must be open and must not be a QuickPreview,
		/// whatever the later entries are.
		/// </summary>
		public static bool CanCloseConnection(Connection[] currentConnections)
		{
			if (currentConnections == null || currentConnections.Length < 1)
			{
				return false;
			}

			if (OpenedConnectionManager.IsOpened(currentConnections[0]) == false)
			{
				return false;
			}

			return currentConnections[0].ConnectionType != ConnectionType.QuickPreview;
		}

		/// <summary>
		/// Unlike CanCloseConnection, every entry must be open, and QuickPreview entries are not
		/// excluded.
		/// </summary>
		public static bool CanCloseConnections(Connection[] currentConnections)
		{
			if (currentConnections == null || currentConnections.Length < 1)
			{
				return false;
			}

			for (var i = 0; i < currentConnections.Length; i++)
			{
				if (OpenedConnectionManager.IsOpened(currentConnections[i]) == false)
				{
					return false;
				}
			}

			return true;
		}

		public static bool CanEditOnOpen(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (SecurityManager.EnableEdit(connection) == false)
			{
				return false;
			}

			if (connection.IsEditOnOpenText == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Yields a three-state result: None for a null or empty selection, Grayed if even one
		/// entry cannot run a quick script, otherwise Enabled; for example, three entries with one
		/// that cannot gives Grayed.
		/// </summary>
		public static QuickScriptActionState CanExecuteQuickScript(Connection[] currentConnections)
		{
			if (ArrayUtils.IsNullOrEmpty(currentConnections) == true)
			{
				return QuickScriptActionState.None;
			}
			if (currentConnections.Any(c => c.CanExecuteQuickScript == false) == true) return QuickScriptActionState.Grayed;

			return QuickScriptActionState.Enabled;
		}

		public static bool CanExecuteScript(Connection[] currentConnections)
		{
			if (currentConnections == null)
			{
				return false;
			}

			if (currentConnections.Length < 1)
			{
				return false;
			}

			// One capable entry in the selection is enough to return true.
			return currentConnections.Any(e => e.CanExecuteScript);
		}

		public static bool CanExecuteTerminalScript(Connection[] currentConnections)
		{
			if (currentConnections == null)
			{
				return false;
			}

			if (currentConnections.Length < 1)
			{
				return false;
			}

			return currentConnections.Any(e => e.CanExecuteTerminalScript);
		}

		public static bool CanFocusConnection(Connection currentConnection)
		{
			if (currentConnection == null)
			{
				return false;
			}

			return CanFocusConnection(new Connection[] { currentConnection });
		}

		/// <summary>
		/// Focusing needs the AutoFocusOnOpen option, exactly one selected entry, that entry
		/// already open, and an entry that is not a script, a data source entry or an information
		/// entry.
		/// </summary>
		public static bool CanFocusConnection(Connection[] currentConnections)
		{
			if (currentConnections == null)
			{
				return false;
			}

			if (Option.Instance.AutoFocusOnOpen == false)
			{
				return false;
			}

			if (currentConnections.Length != 1)
			{
				return false;
			}

			if (OpenedConnectionManager.IsOpened(currentConnections[0]) == false)
			{
				return false;
			}

			if (currentConnections[0].IsScript || currentConnections[0].IsRDMDataSource || currentConnections[0].IsInformation || currentConnections[0].IsInformation)
			{
				return false;
			}

			return true;
		}

		public static bool CanLogOffConnections(Connection[] currentConnections)
		{
			if (ArrayUtils.IsNullOrEmpty(currentConnections))
			{
				return false;
			}

			return currentConnections.Any(e => e.CanLogOff);
		}

		public static Connection CloneConnection(Connection connection, bool cloneSubConnections)
		{
			if (connection == null)
			{
				return null;
			}

			// The first argument is always passed as false; cloneSubConnections is forwarded
			// unchanged.
			return connection.Clone(false, cloneSubConnections);
		}

		public static void CloseConnection(Connection connection)
		{
			if (connection == null)
			{
				return;
			}
			
			// The entry is closed through the session ID built from it, not through the Connection
			// object itself.
			OpenedConnectionManager.Close(SessionID.FromConnection(connection));
		}

		public static Connection[] ConnectionsNoMultiGroup()
		{
			var connections = new List<Connection>();
			connections.AddRange(Connections.Where(e => e.GroupDetails.PasswordMultiGroupSelect == false));
			return connections.ToArray();
		}

		/// <summary>
		/// Create a new connection of the specified type.
		/// </summary>
		public static Connection CreateConnectionByTypeName(string connectionTypeName, string subType)
		{
			// Descriptors are searched in a fixed order, connection types, then group types, then
			// credential types, and the first case-insensitive name match wins, so a name found in
			// an earlier list hides the same name in a later one; null is returned when nothing
			// matches.
			foreach (var connectionDescriptor in ConnectionTypeManager.Descriptors)
			{
				if (string.Equals(connectionDescriptor.Name, connectionTypeName, StringComparison.CurrentCultureIgnoreCase))
				{
					var connection = CreateConnectionInstance(connectionDescriptor.ConnectionType);
					// The subtype is applied only to plain connection types; group and credential
					// matches ignore it.
					connection.ConnectionSubType = subType;
					return connection;
				}
			}

			foreach (var connectionDescriptor in GroupConnectionTypeManager.Descriptors)
			{
				if (string.Equals(connectionDescriptor.Name, connectionTypeName, StringComparison.CurrentCultureIgnoreCase))
				{
					var connection = CreateConnectionInstance(ConnectionType.Group);
					connection.GroupDetails.GroupType = connectionDescriptor.ConnectionType;
					return connection;
				}
			}

			foreach (var connectionCredentialDescriptor in CredentialTypeManager.Descriptors)
			{
				if (string.Equals(connectionCredentialDescriptor.Name, connectionTypeName, StringComparison.CurrentCultureIgnoreCase))
				{
					var connection = CreateConnectionInstance((ConnectionType.Credential));
					connection.Credentials.CredentialType = connectionCredentialDescriptor.ConnectionType;
					return connection;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Create a connection whose security settings are dynamic
		/// </summary>
		/// <returns></returns>
		public static Connection CreateConnectionDynamicInstance(ConnectionType connectionType = ConnectionType.Connection, bool useDefaultSettings = false)
		{
			var connection = CreateConnectionInstance(connectionType, useDefaultSettings);
			// These settings are forced to Dynamic after creation, so they override whatever a
			// default template would have supplied.
			connection.Security.CheckOutMode = CheckOutMode.Dynamic;
			connection.Security.CheckOutCommentMode = CheckOutCommentMode.Dynamic;
			connection.Security.AllowOffline = AllowOffline.Dynamic;
			return connection;
		}

		/// <summary>
		/// Create the specified connection type, if no type is given, it will create a connection of type Connection.
		/// </summary>
		public static Connection CreateConnectionInstance(ConnectionType connectionType = ConnectionType.Connection, bool useDefaultSettings = false)
		{
			// A template from TemplateManager is returned as is, and SetDefaultOptions runs only
			// on the fallback path, which is used when defaults were not asked for or no template
			// came back.
			if (useDefaultSettings)
			{
				var defaultConnectionTemplate = TemplateManager.CreateDefaultTypeTemplate(connectionType, string.Empty, true, string.Empty);
				if (defaultConnectionTemplate != null)
				{
					return defaultConnectionTemplate;
				}
			}
			var newConnection = new Connection() { ConnectionType = connectionType };
			SetDefaultOptions(newConnection, connectionType);
			return newConnection;
		}

		/// <summary>
		/// Creates a new data entry connection
		/// </summary>
		public static Connection CreateDataEntryConnection(IConnectionSource source)
		{
			if (source == null)
			{
				return null;
			}
			// The new data entry is created in the source's current group, with an empty second
			// argument.
			return CreateNewConnection(source.CurrentGroup, string.Empty, ConnectionType.TypeData);
		}

		/// <summary>
		/// Instantiate a group connection
		/// </summary>
		/// <returns>Returns a non persisted new connection</returns>
		public static Connection CreateGroupConnection(string currentGroup)
		{
			Connection connection = CreateConnectionInstance(ConnectionType.Group, false);

			// After the type defaults are applied, the group is filled from currentGroup only if
			// it is still null or empty.
			if (string.IsNullOrEmpty(connection.Group)) connection.Group = currentGroup;

			if (connection.Group == null) connection.Group = currentGroup;

			return connection;
		}
	}
}
