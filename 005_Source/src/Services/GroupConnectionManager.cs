/*
 * Builds lists of group connections for group pickers and trees by filtering connection arrays,
 * adding ancestor groups found through ConnectionManager.FindConnectionGroup, and sorting the
 * result. The three list builders share RecursiveCreateParentGroup and two hashtables: one holds
 * group paths already expanded, the other holds group names already added to the output. Sort
 * orders groups before other entries, keeps children after their parents, and breaks ties with
 * RecursiveCompare, which follows OptionManager.Options.UseDefaultSort. GetConnectionListInGroup
 * reads ConnectionManager.ConnectionsCache rather than taking an array.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.Utils;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class GroupConnectionManager
    {
        /// <summary>
        /// Returns the groups the current user may add to, waiting on each SecurityManager.CanAdd
        /// task through Result. If includeConnection's group is missing from that list,
        /// includeConnection is appended. A null or empty array, or a null includeConnection,
        /// yields an empty array.
        /// </summary>
        public static Connection[] GetAvailableGroups(Connection[] allConnections, Connection includeConnection)
        {
            if (!ArrayUtils.IsNullOrEmpty(allConnections) && includeConnection != null)
            {
                Connection[] connectionGroups = allConnections.Where(c => c.ConnectionType == ConnectionType.Group && SecurityManager.CanAdd(c).Result).ToArray();

                // Compares GroupMain ignoring case under the current culture, so a group "servers"
                // stops includeConnection with GroupMain "Servers" from being added. All is true
                // on an empty array, so includeConnection is added when no group passes the
                // filter.
                if (connectionGroups.All(x => string.Compare(x.GroupMain, includeConnection.GroupMain, StringComparison.CurrentCultureIgnoreCase) != 0))
                {
                    connectionGroups = connectionGroups.Union(new[] { includeConnection }).ToArray();
                }

                return connectionGroups;
            }

            return new Connection[0];
        }

        public static List<Connection> GetConnectionGroupList(Connection[] connections, bool showCredentialGroupOnly = false, bool loadCredentialsInSessions = true)
        {
            List<Connection> exportedItems = new List<Connection>();

            if (connections == null)
                return exportedItems;

            Hashtable uniqueNames = new Hashtable();

            // Load Connection group
            foreach (Connection connection in connections)
            {
                if (!string.IsNullOrEmpty(connection.GroupMain))
                {
                    // Drops one trailing slash, so "A/B/" and "A/B" share a key and only the first
                    // group seen for that path is kept.
                    string cleanGroupName = CleanGroupName(connection.GroupMain);

                    if (connection.ConnectionType == ConnectionType.Group)
                    {
                        if (!uniqueNames.ContainsKey(cleanGroupName))
                        {
                            exportedItems.Add(connection);
                            uniqueNames.Add(cleanGroupName, connection.GroupMain);
                        }
                    }
                }
            }

            // Create Group Hierarchy if missing
            Hashtable uniqueGroupNames = new Hashtable();

            for (int i = 0; i < connections.Length; i++)
            {
                Connection connection = connections[i];
                // Keyed by the raw GroupMain, so each distinct path is expanded only once.
                // RecursiveCreateParentGroup adds the key itself, and that is what makes this
                // check work on later entries.
                if (!string.IsNullOrEmpty(connection.GroupMain) && !uniqueGroupNames.ContainsKey(connection.GroupMain))
                {
                    // Sessions, groups and data entries always get their parent groups; other entries
                    // only when credentials are shown or loaded, and only if they are credentials.
                    if (!ConnectionDefinitionManager.IsSessionType(connection, true) && !ConnectionDefinitionManager.IsGroupType(connection, true) && !ConnectionDefinitionManager.IsDataEntryType(connection, true))
                    {
                        if (!showCredentialGroupOnly && !loadCredentialsInSessions)
                        {
                            continue;
                        }

                        if (!ConnectionDefinitionManager.IsCredentialType(connection, true))
                        {
                            continue;
                        }
                    }

                    RecursiveCreateParentGroup(connection.GroupMain, uniqueGroupNames, uniqueNames, exportedItems);
                }
            }

            // Any exception thrown while comparing is swallowed, and the list is returned in
            // whatever order it is in at that point.
            Sort(exportedItems);

            return exportedItems;
        }

        public static Connection[] GetConnectionListInGroup(string currentGroup, bool excludeGroup)
        {
            List<Connection> temp = new List<Connection>();

            // The trailing-slash form is matched only as a prefix, so a sibling such as "AB" is
            // not treated as being inside "A". Exact matches are caught by the equality test
            // instead.
            string currentGroupTrail = StringUtils.EnsureTraillingSlash(currentGroup);

            Connection[] cs = ConnectionManager.ConnectionsCache;
            for (int i = 0; i < cs.Length; i++)
            {
                Connection connection = cs[i];

                // Entries with no group never match. Group entries are skipped as well when
                // excludeGroup is set.
                if (string.IsNullOrEmpty(connection.GroupMain) || (excludeGroup && connection.ConnectionType == ConnectionType.Group))
                {
                    continue;
                }

                // The equality test is ordinal and case-sensitive, while StartsWith uses the
                // current culture.
                if (connection.GroupMain == currentGroup || connection.GroupMain.StartsWith(currentGroupTrail))
                {
                    temp.Add(connection);
                }
            }

            return temp.ToArray();
        }

        public static List<Connection> GetCredentialGroupList(Connection[] connections)
        {
            List<Connection> exportedItems = new List<Connection>();

            if (connections == null)
                return exportedItems;

            Hashtable uniqueGroupNames = new Hashtable();
            Hashtable uniqueNames = new Hashtable();

            for (int i = 0; i < connections.Length; i++)
            {
                Connection connection = connections[i];

                // An entry is kept when it is a credential with a group, or when its GroupDetails
                // marks it as credential-only.
                if ((string.IsNullOrEmpty(connection.GroupMain) || connection.ConnectionType != ConnectionType.Credential) && !connection.GroupDetails.IsCredendialOnly)
                {
                    continue;
                }

                if (!uniqueGroupNames.ContainsKey(connection.GroupMain))
                {
                    RecursiveCreateParentGroup(connection.GroupMain, uniqueGroupNames, uniqueNames, exportedItems);
                }
            }

            Sort(exportedItems);

            return exportedItems;
        }

        public static List<Connection> GetSessionToolGroupList(Connection[] connections)
        {
            List<Connection> exportedItems = new List<Connection>();

            if (connections == null)
                return exportedItems;

            Hashtable uniqueGroupNames = new Hashtable();
            Hashtable uniqueNames = new Hashtable();

            for (int i = 0; i < connections.Length; i++)
            {
                Connection connection = connections[i];

                // Only SessionGeneralTool entries that have a group contribute their ancestor
                // groups.
                if (string.IsNullOrEmpty(connection.GroupMain) || connection.ConnectionType != ConnectionType.SessionGeneralTool)
                {
                    continue;
                }

                if (!uniqueGroupNames.ContainsKey(connection.GroupMain))
                {
                    RecursiveCreateParentGroup(connection.GroupMain, uniqueGroupNames, uniqueNames, exportedItems);
                }
            }

            Sort(exportedItems);

            return exportedItems;
        }

        private static void Sort(List<Connection> elements)
        {
            try
            {
                elements.Sort(Comparing);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Null entries sort first, and groups sort before non-groups. After that, entries under
        /// the same parent are ordered by name. Entries under different parents are ordered so that
        /// a group comes before anything inside it, and otherwise by their parent paths.
        /// </summary>
        private static int Comparing(Connection x, Connection y)
        {
            if (x == null)
            {
                if (y == null)
                    return 0;
                else
                    return -1;
            }
            else
            {
                if (y == null)
                    return 1;
            }

            if (x.ConnectionType == ConnectionType.Group)
            {
                if (y.ConnectionType != ConnectionType.Group)
                    return -1;
            }

            if (y.ConnectionType == ConnectionType.Group)
            {
                if (x.ConnectionType != ConnectionType.Group)
                    return 1;
            }

            string group1 = GroupConnectionTypeManager.GetParentGroup(x.GroupMain);
            string group2 = GroupConnectionTypeManager.GetParentGroup(y.GroupMain);

            // Directory on top
            if (group1 == group2)
            {
                // Among sibling groups, a higher SortPriority comes first: priorities 5 and 2 give
                // -1, so the group with priority 5 leads. Equal priorities fall through to the
                // name comparison.
                if (x.ConnectionType == ConnectionType.Group && y.ConnectionType == ConnectionType.Group)
                {
                    int xPriority = x.SortPriority;
                    int yPriority = y.SortPriority;

                    if (xPriority > yPriority)
                        return -1;

                    if (xPriority < yPriority)
                        return 1;
                }

                // Group Name
                return RecursiveCompare(x.GroupMain, y.GroupMain);
            }

            // we allow for recursive search
            if (group1.StartsWith(StringUtils.NullToEmpty(y.GroupMain)))
                return 1;

            if (group2.StartsWith(StringUtils.NullToEmpty(x.GroupMain)))
                return -1;

            return RecursiveCompare(group1, group2);
        }

        /// <summary>
        /// Empty or null names sort before any non-empty name. When UseDefaultSort is off,
        /// AlphaNumericComparator decides the order. Otherwise the names are compared ignoring case
        /// under the current culture.
        /// </summary>
        private static int RecursiveCompare(string group1, string group2)
        {
            bool empty1 = string.IsNullOrEmpty(group1);
            bool empty2 = string.IsNullOrEmpty(group2);

            if (empty1 && empty2)
                return 0;

            if (empty1)
                return -1;

            if (empty2)
                return 1;

            if (!OptionManager.Options.UseDefaultSort)
            {
                return AlphaNumericComparator.Compare(StringUtils.NullToEmpty(group1), StringUtils.NullToEmpty(group2));
            }

            return String.Compare(StringUtils.NullToEmpty(group1), StringUtils.NullToEmpty(group2), StringComparison.CurrentCultureIgnoreCase);
        }

        private static void RecursiveCreateParentGroup(string currentGroup, Hashtable uniqueGroupNames, Hashtable uniqueNames, List<Connection> exportedItems)
        {
            string[] groups = GroupConnectionTypeManager.SplitGroup(currentGroup);
            // Hashtable.Add throws on a duplicate key, so every caller checks uniqueGroupNames
            // before calling.
            uniqueGroupNames.Add(currentGroup, currentGroup);

            for (int i = 0; i < groups.Length; i++)
            {
                string group = groups[i];

                // Each path element returned by SplitGroup is looked up once. Elements with no
                // matching group connection are skipped without being recorded, so a later call
                // looks them up again.
                if (!uniqueNames.ContainsKey(group))
                {
                    Connection connection = ConnectionManager.FindConnectionGroup(group, false);

                    if (connection != null)
                    {
                        exportedItems.Add(connection);

                        uniqueNames.Add(group, group);
                    }
                }
            }
        }

        /// <summary>
        /// Removes exactly one trailing slash, so "A//" becomes "A/". Null or empty names are
        /// returned unchanged.
        /// </summary>
        private static string CleanGroupName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                if (name.EndsWith("/"))
                {
                    return name.Substring(0, name.Length - 1);
                }

                return name;
            }

            return name;
        }
    }
}
