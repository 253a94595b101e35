using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    /// <summary>
    /// A session opened through a jump host.
    /// </summary>
    public class JumpedConnectionResult : ConnectionResult
    {
        public JumpedConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode, Process process = null)
            : base(connectionType, connection, openConnectionMode, process)
        {
        }
    }
}
