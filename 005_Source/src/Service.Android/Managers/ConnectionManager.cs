/*
 * Reads the domain, host name, password, URL, user name and software serial from a Connection, and
 * looks up connections and group connections by ID or name. Most Extract methods follow one
 * pattern: a null connection gives null, and when applyCredentials is set the connection is first
 * replaced by the result of GetLinkedConnectionSafe, with a null result also giving null. The
 * value itself then comes from ConnectionTypeManager. FindConnection searches ConnectionsCache,
 * then the private connection store when supported, then AutoOpenManager.LinkedConnections.
 * FindConnectionGroup checks the groupsByName cache before GroupsCached and stores each hit back
 * into groupsByName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		public static string ExtractDomain(Connection connection, bool applyCredentials)
		{
			if (connection == null)
			{
				return null;
			}

			if (applyCredentials)
			{
				// The values are read from whatever connection GetLinkedConnectionSafe returns,
				// not from the one passed in.
				connection = GetLinkedConnectionSafe(connection, false, true);

				if (connection == null)
				{
					return null;
				}
			}

			return ConnectionTypeManager.GetHostDomain(connection, applyCredentials);
		}

		public static string ExtractHostName(Connection connection, bool applyCredentials)
		{
			if (connection == null)
			{
				return null;
			}

			if (applyCredentials)
			{
				connection = GetLinkedConnectionSafe(connection, false, true);

				if (connection == null)
				{
					return null;
				}
			}

			// The raw host is passed through VariableManager.FormatAddhoc, with the resolved
			// connection as context, before it is returned.
			return VariableManager.FormatAddhoc(ConnectionTypeManager.GetHost(connection), false, connection, 0);
		}

		public static string ExtractPassword(Connection connection, bool applyCredentials)
		{
			if (connection == null)
			{
				return null;
			}

			// The clone leaves the caller's connection unchanged while AllowPasswordVariable is
			// turned off for this lookup. This happens before credential resolution, so
			// GetLinkedConnectionSafe starts from the modified copy.
			if (connection.AllowPasswordVariable)
			{
				Connection localConnection = connection.Clone(true, true);
				localConnection.AllowPasswordVariable = false;
				connection = localConnection;
			}

			if (applyCredentials)
			{
				connection = GetLinkedConnectionSafe(connection, false, true);

				if (connection == null)
				{
					return null;
				}
			}

			return ConnectionTypeManager.GetHostPassword(connection, applyCredentials);
		}

		public static string ExtractSerial(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			var program = SelectSerial(connection.Name, connection.DataEntry.SoftwareSerials);
			// An empty serial is turned into null, so callers see null for both a missing and an
			// empty serial.
			return string.IsNullOrEmpty(program) ? null : program;
		}

		public static string ExtractUrl(Connection connection, bool applyCredentials)
		{
			if (connection == null)
			{
				return null;
			}

			if (applyCredentials)
			{
				// Unlike the other Extract methods, this one passes false as the third argument.
				connection = GetLinkedConnectionSafe(connection, false, false);

				if (connection == null)
				{
					return null;
				}
			}

			return ConnectionTypeManager.GetUrl(connection);
		}

		public static string ExtractUserName(Connection connection, bool applyCredentials)
		{
			if (connection == null)
			{
				return null;
			}

			if (applyCredentials)
			{
				connection = GetLinkedConnectionSafe(connection, false, true);

				if (connection == null)
				{
					return null;
				}
			}

			return ConnectionTypeManager.GetHostUserName(connection, applyCredentials);
		}

		#region Groups Management
		
		public static Connection FindConnection(string connectionId)
		{
			// A string that does not parse as a Guid gives null instead of throwing.
			return Guid.TryParse(connectionId, out Guid guid) ? FindConnection(guid) : null;
		}

		public static Connection FindConnection(Guid? connectionId)
		{
			return connectionId.HasValue ? FindConnection(connectionId.Value) : null;
		}

		/// <summary>
		/// The groupMain filter applies only to top-level items in ConnectionsCache. Children and
		/// the linked connections are matched on ID alone, and groupMain is passed on to the
		/// private lookup.
		/// </summary>
		public static Connection FindConnection(Guid connectionId, string groupMain = null)
		{
			try
			{
				var cache = ConnectionsCache;
				for (var i = 0; i < cache.Length; i++)
				{
					var item = cache[i];
					if (item == null)
					{
						continue;
					}

					if (item.ID == connectionId && (groupMain == null || item.GroupMain == groupMain))
					{
						return item;
					}

					// Only one level of children is searched. A child matches by ID whatever its
					// group.
					foreach (var subItem in item.Children)
					{
						if (subItem != null && subItem.ID == connectionId)
						{
							return subItem;
						}
					}
				}

				// It has failed and now try to find with the private connection
				if (PrivateConnectionManager.IsSupported)
				{
					var privConnection = PrivateConnectionManager.FindConnection(connectionId, groupMain);
					if (privConnection != null)
					{
						return privConnection;
					}
				}

				// This third stage is reached only when neither the cache nor the private store
				// found the ID.
				var linkedConnections = AutoOpenManager.LinkedConnections;
				
				if (linkedConnections == null)
				{
					return null;
				}

				for (var i = 0; i < linkedConnections.Length; i++)
				{
					var item = linkedConnections[i];
					if (item == null)
					{
						continue;
					}

					if (item.ID == connectionId)
					{
						return item;
					}

					var children = item.Children;
					for (var j = 0; j < children.Length; j++)
					{
						var subItem = children[j];
						if (subItem == null)
						{
							continue;
						}

						if (subItem.ID == connectionId)
						{
							return subItem;
						}
					}
				}
			}
			catch (NullReferenceException e)
			{
				// A NullReferenceException anywhere in the search is logged, and the method then
				// returns null.
				LogManager.LogError(e);
			}

			return null;
		}

		/// <summary>
		/// Finds the TopConnection with the specified name
		/// </summary>
		public static Connection FindConnectionGroup(string groupName, bool allowNull = true)
		{
			try
			{
				if (groupName == null)
				{
					if (allowNull)
					{
						return null;
					}

					// The root virtual group is created once, on the first null name with
					// allowNull false, and reused after that.
					if (rootVirtualGroup == null)
					{
						rootVirtualGroup = CreateVirtualGroupConnection(null);
					}

					return rootVirtualGroup;
				}

				// The per-name cache is checked first, so repeated lookups skip the GroupsCached
				// dictionary.
				var cachedGroup = GetCachedConnection(groupsByName, groupName);

				if (cachedGroup != null)
				{
					return cachedGroup;
				}

				Dictionary<string, Connection> cachedGroups;
				try
				{
					cachedGroups = GroupsCached;
				}
				catch (Exception e)
				{
					// If GroupsCached cannot be read, the error is logged silently and null is
					// returned, even when allowNull is false.
					LogManager.LogSilentError(e);
					return null;
				}

				// Checking ContainsKey first avoids a KeyNotFoundException for unknown names.
				if (cachedGroups.ContainsKey(groupName))
				{
					cachedGroup = cachedGroups[groupName];
				}

				if (cachedGroup != null)
				{
					CacheConnection(groupsByName, groupName, cachedGroup);
					return cachedGroup;
				}

				if (allowNull)
				{
					return null;
				}

				// A virtual group is returned only when allowNull is false and no real group
				// matched.
				return GetVirtualGroupConnection(groupName);
			}
			catch (NullReferenceException e)
			{
				LogManager.LogError(e);
			}

			return null;
		}

		/// <summary>
		/// Finds the group connections with the specified group name
		/// </summary>
		public static Connection[] FindConnectionGroups(string groupName)
		{
			try
			{
				var cache = ConnectionsCache;

				if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(cache))
				{
					// An empty array is returned, never null, so callers can loop over the result
					// directly.
					return new Connection[0];
				}

				var cons = new List<Connection>();

				for (var i = 0; i < cache.Length; i++)
				{
					var connection = cache[i];
					if (connection == null)
					{
						continue;
					}

					if (connection.ConnectionType != ConnectionType.Group)
					{
						continue;
					}

					// This uses string equality, so a null groupName matches only groups whose
					// GroupMain is null.
					if (connection.GroupMain != groupName)
					{
						continue;
					}

					cons.Add(connection);
				}

				return cons.ToArray();
			}
			catch (NullReferenceException e)
			{
				LogManager.LogError(e);
			}

			return new Connection[0];
		}

		#endregion
	}
}
