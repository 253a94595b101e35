using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The folders (group entries): their paths ("A\B\C"), the several folders of an entry ("A\B;C"), their host
    /// settings and their type descriptors.
    /// </summary>
    public static class GroupConnectionTypeManager
    {
        private const char PathSeparator = '\\';
        private const char MultiGroupSeparator = ';';

        private static readonly List<GroupConnectionTypeDescriptor> _descriptors = new List<GroupConnectionTypeDescriptor>();

        /// <summary>
        /// The descriptors of the folder types; none is registered in this code.
        /// </summary>
        public static GroupConnectionTypeDescriptor[] Descriptors => _descriptors.ToArray();

        #region Descriptors

        public static GroupConnectionTypeDescriptor Find(GroupConnectionType groupConnectionType, string connectionSubType)
        {
            return _descriptors.FirstOrDefault(d => d.ConnectionType == groupConnectionType
                && string.Equals(d.SubType ?? string.Empty, connectionSubType ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }

        public static DataConnectionString GetConnectionString(Connection connection)
        {
            return FindDescriptor(connection)?.GetConnectionString(connection);
        }

        public static string GetTypeID(GroupConnectionType groupConnectionType, string connectionSubType)
        {
            return string.IsNullOrEmpty(connectionSubType) ? groupConnectionType.ToString() : groupConnectionType + connectionSubType;
        }

        /// <summary>
        /// The plain folders need no descriptor; the other folder types need theirs.
        /// </summary>
        public static bool IsSupported(GroupDetailsConnection groupDetails)
        {
            if (groupDetails == null)
            {
                return false;
            }

            var type = groupDetails.GroupType;
            return type == GroupConnectionType.None || type == GroupConnectionType.Generic || type == GroupConnectionType.Folder
                || Find(type, groupDetails.ConnectionSubType) != null;
        }

        public static void SetConnectionString(Connection connection, DataConnectionString connectionString)
        {
            FindDescriptor(connection)?.SetConnectionString(connection, connectionString);
        }

        #endregion

        #region Host

        public static string GetHost(Connection connection)
        {
            return connection?.Host ?? string.Empty;
        }

        public static string GetHostDomain(Connection connection)
        {
            return connection?.HostDomain ?? string.Empty;
        }

        public static string GetHostPassword(Connection connection)
        {
            return connection?.HostPassword ?? string.Empty;
        }

        public static string GetHostUserName(Connection connection)
        {
            return connection?.HostUserName ?? string.Empty;
        }

        public static string GetHostWithPort(Connection connection)
        {
            return connection == null ? string.Empty : BusinessHelper.AddPortToHost(connection.Host, connection.HostPort);
        }

        public static void SetHost(Connection connection, string host)
        {
            if (connection != null)
            {
                connection.Host = host;
            }
        }

        public static void SetHostDomain(Connection connection, string domain)
        {
            if (connection != null)
            {
                connection.HostDomain = domain;
            }
        }

        /// <returns>Whether the password was set.</returns>
        public static bool SetHostPassword(Connection connection, string password)
        {
            if (connection == null)
            {
                return false;
            }

            connection.HostPassword = password;
            return true;
        }

        public static void SetHostUserName(Connection connection, string userName)
        {
            if (connection != null)
            {
                connection.HostUserName = userName;
            }
        }

        /// <summary>
        /// Sets the host and the port written in "host:port".
        /// </summary>
        public static void SetHostWithPort(Connection connection, string hostWithPort)
        {
            if (connection == null)
            {
                return;
            }

            connection.HostPort = BusinessHelper.ExtractPort(hostWithPort, connection.HostPort);
            connection.Host = BusinessHelper.TrimPort(hostWithPort);
        }

        #endregion

        #region Paths

        /// <summary>
        /// Removes the folder from the folders of the entry.
        /// </summary>
        public static void DeleteMultiGroups(Connection connection, string group)
        {
            if (connection == null)
            {
                return;
            }

            SetMultiGroups(connection, connection.Groups.Where(g => !string.Equals(Normalize(g), Normalize(group), StringComparison.OrdinalIgnoreCase)).ToArray());
        }

        /// <summary>
        /// Saves the virtual folders of the entry's path as real folders, so that the entry can be saved in them.
        /// </summary>
        public static void EnsureNonVirtualGroup(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            foreach (var path in SplitGroup(connection.GroupMain))
            {
                var group = ConnectionManager.FindConnectionGroup(path);
                if (group?.GroupDetails != null && group.GroupDetails.IsVirtual)
                {
                    group.GroupDetails.IsVirtual = false;
                    ConnectionManager.SaveConnection(DataSourceManager.DataSource, group);
                }
            }
        }

        public static Connection[] GetInheritedGroups(Connection connection)
        {
            return GetInheritedGroups(connection, false, false);
        }

        /// <summary>
        /// The folders the entry inherits from, the closest first.
        /// </summary>
        /// <param name="connection">The entry.</param>
        /// <param name="includeSelf">Puts the entry first when it is a folder itself.</param>
        /// <param name="includeVirtual">Keeps the virtual folders.</param>
        public static Connection[] GetInheritedGroups(Connection connection, bool includeSelf, bool includeVirtual)
        {
            var result = new List<Connection>();
            if (connection == null)
            {
                return result.ToArray();
            }

            var isGroup = ConnectionDefinitionManager.IsGroupType(connection, true);
            if (includeSelf && isGroup)
            {
                result.Add(connection);
            }

            // A folder's own path ends with its name: its parents start one level up.
            var path = isGroup ? GetParentGroup(connection.GroupMain) : connection.GroupMain;
            foreach (var groupPath in Enumerable.Reverse(SplitGroup(path)))
            {
                var group = ConnectionManager.FindConnectionGroup(groupPath);
                if (group != null && (includeVirtual || group.GroupDetails == null || !group.GroupDetails.IsVirtual))
                {
                    result.Add(group);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// The folders of a multi-folder text ("A\B;C").
        /// </summary>
        public static string[] GetMultiGroups(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                return new string[0];
            }

            return groupName.Split(MultiGroupSeparator).Select(Normalize).Where(g => g.Length > 0).ToArray();
        }

        /// <summary>
        /// The path of the parent folder ("A\B\C" gives "A\B"); empty for a top folder.
        /// </summary>
        public static string GetParentGroup(string group)
        {
            var path = Normalize(group);
            var index = path.LastIndexOf(PathSeparator);
            return index < 0 ? string.Empty : path.Substring(0, index);
        }

        /// <summary>
        /// Whether the folders of the text are in different top folders.
        /// </summary>
        public static bool IsCrossDepartment(string groupName)
        {
            return GetMultiGroups(groupName).Select(g => g.Split(PathSeparator)[0]).Distinct(StringComparer.OrdinalIgnoreCase).Count() > 1;
        }

        /// <summary>
        /// Cleans the folders of the entry: no empty level, no separator at the ends.
        /// </summary>
        public static void NormalizeGroup(Connection connection)
        {
            if (connection != null && !string.IsNullOrEmpty(connection.Group))
            {
                SetMultiGroups(connection, GetMultiGroups(connection.Group));
            }
        }

        public static void SetMultiGroups(Connection connection, string[] groups)
        {
            if (connection != null)
            {
                connection.Group = string.Join(MultiGroupSeparator.ToString(), (groups ?? new string[0]).Select(Normalize).Where(g => g.Length > 0));
            }
        }

        /// <summary>
        /// The paths of the folder and of its parents, the top first ("A\B" gives "A", "A\B").
        /// </summary>
        public static string[] SplitGroup(string groupName)
        {
            var levels = Normalize(groupName).Split(new[] { PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
            var result = new string[levels.Length];
            for (var i = 0; i < levels.Length; i++)
            {
                result[i] = i == 0 ? levels[0] : result[i - 1] + PathSeparator + levels[i];
            }

            return result;
        }

        /// <summary>
        /// The folder entries of the path, the top first.
        /// </summary>
        /// <param name="groupName">The path.</param>
        /// <param name="allowNull">Leaves out the levels without folder entry, otherwise a virtual folder stands for them.</param>
        /// <param name="isPrivateVaultConnection">Looks in the private vault.</param>
        public static Connection[] SplitInGroupConnections(string groupName, bool allowNull, bool isPrivateVaultConnection)
        {
            return SplitGroup(groupName)
                .Select(path => isPrivateVaultConnection ? PrivateConnectionManager.FindConnectionGroup(path, allowNull) : ConnectionManager.FindConnectionGroup(path, allowNull))
                .Where(group => group != null)
                .ToArray();
        }

        #endregion

        private static GroupConnectionTypeDescriptor FindDescriptor(Connection connection)
        {
            return connection?.GroupDetails == null ? null : Find(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);
        }

        private static string Normalize(string group)
        {
            if (string.IsNullOrEmpty(group))
            {
                return string.Empty;
            }

            var levels = group.Split(new[] { PathSeparator }, StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Trim())
                .Where(l => l.Length > 0);
            return string.Join(PathSeparator.ToString(), levels);
        }
    }
}
