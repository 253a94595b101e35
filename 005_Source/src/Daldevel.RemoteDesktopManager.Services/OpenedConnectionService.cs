/*
 * Reports and controls the connections currently open by delegating to OpenedConnectionManager.
 * The three properties read the manager on every access, so their values change as connections
 * open and close, and the service keeps no copy.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using System;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class OpenedConnectionService : IOpenedConnectionService
    {
        public bool IsCurrent => OpenedConnectionManager.IsCurrent;

        /// <summary>
        /// ClearLastOpenConnection below goes to the same manager state this property reads.
        /// </summary>
        public Connection LastOpenConnection => OpenedConnectionManager.LastOpenConnection;

        public Connection[] OpenedConnections => OpenedConnectionManager.OpenedConnections;

        public string ServiceName => "OpenedConnection";

        public void ClearLastOpenConnection()
        {
            OpenedConnectionManager.ClearLastOpenConnection();
        }

        /// <summary>
        /// Close and Find identify a connection by its Guid, while IsOpened takes the Connection
        /// object itself.
        /// </summary>
        public void Close(Guid connectionId)
        {
            OpenedConnectionManager.Close(connectionId);
        }

        public ConnectionWatcher Find(Guid id)
        {
            return OpenedConnectionManager.Find(id);
        }

        public bool IsOpened(Connection connection)
        {
            return OpenedConnectionManager.IsOpened(connection);
        }

        public void UpdateOpenedConnections()
        {
            OpenedConnectionManager.UpdateOpenedConnections();
        }
    }
}
