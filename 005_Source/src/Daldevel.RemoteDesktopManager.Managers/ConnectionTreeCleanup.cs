using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Drops from the tree state the folders that are no longer loaded, once the entries are loaded again.
    /// </summary>
    public class ConnectionTreeCleanup
    {
        private readonly ConnectionTreeSettings tree;

        public ConnectionTreeCleanup(ConnectionTreeSettings tree)
        {
            this.tree = tree;
        }

        /// <summary>The other trees to clean once the security of the entries is known.</summary>
        public List<ConnectionTreeSettings> ApplyConnection { get; } = new List<ConnectionTreeSettings>();

        /// <summary>Drops the open folders of this tree that are no longer loaded.</summary>
        public void Connection()
        {
            var loaded = ConnectionManager.GroupsCached;
            tree.ExpandedGroups.RemoveWhere(group => loaded == null || !loaded.ContainsKey(group));
        }

        /// <summary>Cleans this tree; the other trees are cleaned once.</summary>
        public void ApplyEntry()
        {
            Connection();
            foreach (var other in ApplyConnection.ToArray())
            {
                other.Cleanup.Connection();
            }

            ApplyConnection.Clear();
        }
    }
}
