using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// An entry changed while offline, with what was done to it.
    /// </summary>
    public class OfflineChange
    {
        public Connection Connection { get; set; }

        public OfflineAction OfflineAction { get; set; }
    }
}
