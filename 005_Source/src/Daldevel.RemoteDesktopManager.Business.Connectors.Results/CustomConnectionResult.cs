using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    /// <summary>
    /// A session opened by an add-on or a custom command, which may have no process of its own.
    /// </summary>
    public class CustomConnectionResult : ConnectionResult
    {
        public CustomConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode, Process process = null)
            : base(connectionType, connection, openConnectionMode, process)
        {
        }
    }
}
