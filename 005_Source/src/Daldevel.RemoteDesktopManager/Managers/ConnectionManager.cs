/*
 * Helpers that prepare connection entries before they open and keep the shared connection cache
 * current. Preparation adjusts gateway settings, private keys and user name formats. Jump-host
 * routing reuses an already opened jump host or opens a clone of it on the entry's behalf.
 * Multi-group entries are expanded into one copy per allowed group, with duplicates dropped. Saves
 * are logged and backed up, and cache rebuilds are skipped while the data source is in a batch or
 * a refresh is running.
 */
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		/// <summary>
		/// Runs only for RDPConfigured entries. An existing gateway ID is injected and gateway
		/// credentials are resolved from the VPN credential connection. If ping-for-gateway is on
		/// and the host answers, the gateway is bypassed: the profile usage method becomes Explicit
		/// and the usage method becomes None.
		/// </summary>
		private static void PrepareGateway(Connection connection)
		{
			if (connection.ConnectionType != ConnectionType.RDPConfigured)
			{
				return;
			}
			if (!string.IsNullOrEmpty(connection.VPN.ExistingGatewayID))
			{
				string credentialConnectionID = connection.VPN.VPNCredentialConnectionID;
				RDPManager.InjectGateway(connection, connection.VPN.ExistingGatewayID);
				CredentialTypeManager.PrepareCredentials(connection, credentialConnectionID, CredentialRepositoryDestination.Gateway, (string)null, CredentialResolveMode.Default);
			}
			if (connection.RDP.PingForGateway && PingManager.IsOnline(connection.ToIsOnlineParameter()))
			{
				connection.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.Explicit;
				connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.None;
			}
		}

		/// <summary>
		/// Returning false means the jump path does not apply and result stays null. Returning true
		/// means result holds either the result of an already opened jump host or of a new open.
		/// Checks run in order: the data source setting, jump registration, the entry's IsJump
		/// flag, then a jump entry that exists and is RDPConfigured.
		/// </summary>
		private static bool TryOpenThroughJump(Connection connection, OpenConnectionParameter parameter, out ConnectionResult result)
		{
			result = null;
			if (DataSourceManager.DataSourceSettings.DisableRdmAgentAndJump)
			{
				return false;
			}
			if (!RegistrationManager.IsRegisteredJump)
			{
				return false;
			}
			if (!connection.IsJump)
			{
				return false;
			}
			Connection jumpConnection = FindJumpConnection(connection);
			if (jumpConnection == null || jumpConnection.ConnectionType != ConnectionType.RDPConfigured)
			{
				return false;
			}
			connection.Jump.JumpType = JumpType.Default;
			// JumpType and AllowMultipleConnections are set on the object returned here, and that
			// object is what gets opened.
			jumpConnection = jumpConnection.Clone(true, false);
			jumpConnection.Jump.JumpType = JumpType.Default;
			// From this point parameter and JumpCommand are modified, even if the custom VPN step
			// below later returns false.
			parameter.Mode = OpenConnectionMode.Jump;
			parameter.Jump = connection;
			connection.JumpCommand.ParentConnection = jumpConnection;
			connection.JumpCommand.DataSourceID = DataSourceManager.DataSourceID;
			// For an existing session, the referenced entry is prepared and its VPN settings
			// replace this entry's own. AutoClose, CloseMode and the VPN group name are still
			// taken from this entry.
			if (connection.VPN.Application == VPNApplication.ExistingSession)
			{
				string sessionID = connection.VPN.ExistingSessionID;
				if (!string.IsNullOrEmpty(sessionID))
				{
					Connection sessionConnection = FindConnection(sessionID);
					if (sessionConnection != null)
					{
						sessionConnection = Prepare(sessionConnection, true, false, true, true, true, CredentialResolveMode.Default);
						sessionConnection.VPN.Enabled = true;
						sessionConnection.VPN.AutoClose = connection.VPN.AutoClose;
						sessionConnection.VPN.CloseMode = connection.VPN.CloseMode;
						sessionConnection.VPN.VPNGroupName = connection.VPN.VPNGroupName;
						connection.VPN = sessionConnection.VPN;
					}
				}
			}
			// A forced new session lets the jump host open again. Otherwise a watcher already
			// tracking the jump host's ID supplies its result and nothing new is opened.
			if (jumpConnection.MetaInformation.JumpForceNewSession)
			{
				jumpConnection.MetaInformation.AllowMultipleConnections = DefaultBoolean.True;
			}
			else
			{
				ConnectionWatcher watcher = OpenedConnectionManager.Find(jumpConnection.ID);
				if (watcher != null)
				{
					result = watcher.ConnectionResult;
					return true;
				}
			}
			if (connection.VPN.Application == VPNApplication.Custom && !OpenCustomVpnIfNeeded(connection))
			{
				return false;
			}
			result = OpenConnection(jumpConnection, parameter, (IForm)null);
			return true;
		}

		private static Connection[] NoConnections(Connection[] connections)
		{
			return null;
		}

		/// <summary>
		/// Nothing happens when no descriptor is found for the entry or the descriptor does not
		/// support private keys.
		/// </summary>
		private static void PreparePrivateKey(Connection connection)
		{
			ConnectionTypeDescriptor descriptor = ConnectionTypeManager.Find(connection);
			if (descriptor == null || !descriptor.SupportPrivateKey)
			{
				return;
			}
			descriptor.PreparePrivateKey(connection);
		}

		/// <summary>
		/// The Default format leaves names untouched. Password-list credential entries rewrite each
		/// item's user with that item's own domain and then stop. Every other entry rewrites
		/// HostUserName with HostDomain. Empty user names are skipped.
		/// </summary>
		private static void ApplyUserNameFormat(Connection connection)
		{
			if (connection.UserNameFormat == ConnectionUserNameFormat.Default)
			{
				return;
			}
			if (connection.ConnectionType == ConnectionType.Credential
				&& connection.Credentials != null
				&& connection.Credentials.CredentialType == CredentialResolverConnectionType.PasswordList)
			{
				PasswordListItem[] passwordList = connection.Credentials.PasswordList;
				if (passwordList == null)
				{
					return;
				}
				for (int index = 0; index < passwordList.Length; index++)
				{
					PasswordListItem item = passwordList[index];
					if (!string.IsNullOrEmpty(item.User))
					{
						item.User = DomainManager.ReplaceDomain(item.User, item.Domain, connection.UserNameFormat);
					}
				}
				return;
			}
			string hostUserName = connection.HostUserName;
			if (string.IsNullOrEmpty(hostUserName))
			{
				return;
			}
			connection.HostUserName = DomainManager.ReplaceDomain(hostUserName, connection.HostDomain, connection.UserNameFormat);
		}

		/// <summary>
		/// A null input returns null and null items are dropped. Entries with at most one group,
		/// and shared templates, pass through unchanged. For example, an entry in groups A and B
		/// where only A is allowed yields one copy with GroupMain A; if both are allowed it yields
		/// two copies.
		/// </summary>
		private static Connection[] ExpandGroups(IEnumerable<Connection> connections)
		{
			if (connections == null)
			{
				return null;
			}
			Connection[] source = connections.ToArray();
			List<Connection> results = new List<Connection>();
			List<Connection> groups = source.Where(IsGroupFilterEntry).ToList();
			for (int index = 0; index < source.Length; index++)
			{
				Connection connection = source[index];
				if (connection == null)
				{
					continue;
				}
				if (connection.Groups.Length <= 1 || connection.SharedTemplate)
				{
					results.Add(connection);
					continue;
				}
				ConnectionCopyParameters copyParameters = new ConnectionCopyParameters { ResetGroupName = true };
				string[] groupNames = connection.Groups;
				for (int groupIndex = 0; groupIndex < groupNames.Length; groupIndex++)
				{
					string groupName = groupNames[groupIndex];
					if (IsGroupAllowed(groupName, groups))
					{
						Connection copy = connection.Copy(copyParameters);
						copy.GroupMain = groupName;
						results.Add(copy);
					}
				}
			}
			// Candidates are grouped by key, and SelectDuplicates picks the entries to drop from
			// each group. They are logged only at the Connection debug level, and each is then
			// removed from the results.
			List<Connection> duplicates = results
				.Where(IsDuplicateCandidate)
				.GroupBy(GetDuplicateKey)
				.Select(SelectDuplicates)
				.SelectMany(duplicate => duplicate)
				.ToList();
			if (duplicates.Count > 0)
			{
				if (OptionManager.Options.IsDebugLevel(DebugLevel.Connection))
				{
					duplicates.ForEach(LogDuplicate);
				}
				duplicates.ForEach(duplicate => results.Remove(duplicate));
			}
			return results.ToArray();
		}

		/// <summary>
		/// A None result returns before the MRU update and the backup, so both run only for real
		/// saves.
		/// </summary>
		private static void LogSave(SaveConnectionLogResult logResult, Connection connection)
		{
			switch (logResult)
			{
				case SaveConnectionLogResult.None:
					return;
				case SaveConnectionLogResult.Added:
					LogManager.LogConnectionAdded(connection);
					break;
				case SaveConnectionLogResult.Edited:
					LogManager.LogConnectionEdited(connection);
					if (connection.PermissionChanged)
					{
						LogManager.LogConnectionPermissionsChanged(connection);
					}
					break;
				case SaveConnectionLogResult.PasswordChanged:
					LogManager.LogConnectionPasswordChanged(connection);
					break;
				case SaveConnectionLogResult.EditedAndPasswordChanged:
					LogManager.LogConnectionEdited(connection);
					LogManager.LogConnectionPasswordChanged(connection);
					if (connection.PermissionChanged)
					{
						LogManager.LogConnectionPermissionsChanged(connection);
					}
					break;
			}
			// Newly added entries that carry a creation source are not put in the MRU list; all
			// other saves are.
			if (string.IsNullOrEmpty(connection.CreationSource) || logResult != SaveConnectionLogResult.Added)
			{
				MRUConnectionManager.Add(connection);
			}
			BackupManager.Backup(DataSource, Connections, EntryCount);
		}

		/// <summary>
		/// Rebuilds and notifies only when ConcernsConnections finds the entry relevant to the
		/// pending cache; force is passed through to that check.
		/// </summary>
		private static void NotifyChange(Connection connection, ConnectionCacheView pending, bool force = false)
		{
			if (ConcernsConnections(connection, pending.ConnectionCache, force))
			{
				pending.RebuildAndNotify();
			}
		}

		/// <summary>
		/// Nothing is raised during a data source batch or while connections are refreshing.
		/// </summary>
		private static void RaisePendingChange()
		{
			if (DataSource.IsInBatch)
			{
				return;
			}
			if (RefreshingConnections)
			{
				return;
			}
			connectionCache.RebuildAndNotify();
		}
	}
}
