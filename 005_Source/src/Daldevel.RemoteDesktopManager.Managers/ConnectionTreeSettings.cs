using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The state the entry tree keeps: the folders left open.
    /// </summary>
    public class ConnectionTreeSettings
    {
        public ConnectionTreeSettings()
        {
            Cleanup = new ConnectionTreeCleanup(this);
        }

        public HashSet<string> ExpandedGroups { get; } = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        public ConnectionTreeCleanup Cleanup { get; private set; }
    }
}
