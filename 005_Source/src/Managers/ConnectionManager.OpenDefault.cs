using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Opening an entry the way the user chose in its settings.
    /// </summary>
    public static partial class ConnectionManager
    {
        public static ConnectionResult OpenConnection(Connection connection)
        {
            return OpenConnection(connection, OpenConnectionMode.Default);
        }
    }
}
