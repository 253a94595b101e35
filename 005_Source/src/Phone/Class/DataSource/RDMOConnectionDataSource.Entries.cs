using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Which entries read from RDM Online are kept.
    /// </summary>
    public partial class RDMOConnectionDataSource : BaseConnectionDataSource, ICloudDataSource
    {
        /// <summary>
        /// An entry is kept when its data could be decrypted and read into a connection.
        /// </summary>
        private static bool CanAddConnectionInfo(ConnectionInformation connectionInformation, DebugStopwatch decryption, DebugStopwatch parsing)
        {
            return connectionInformation != null && connectionInformation.Connection != null;
        }
    }
}
