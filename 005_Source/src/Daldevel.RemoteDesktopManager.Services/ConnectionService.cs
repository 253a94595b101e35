using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Prepares an entry to be opened (see <see cref="ConnectionManager.Prepare"/>).
    /// </summary>
    public class ConnectionService : IConnectionService
    {
        public string ServiceName => nameof(ConnectionService);

        /// <summary>
        /// A copy of the entry with its credentials, overrides and VPN applied; in imitation mode only its credentials
        /// and overrides are applied, nothing is opened or checked on the network (alternate addresses, VPN).
        /// </summary>
        public Connection Prepare(Connection connection, bool imitationMode = false)
        {
            return ConnectionManager.Prepare(connection, true, !imitationMode, !imitationMode);
        }
    }
}
