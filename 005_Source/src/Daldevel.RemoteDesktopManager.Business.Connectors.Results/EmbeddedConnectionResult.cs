using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    /// <summary>
    /// A session shown inside the application.
    /// </summary>
    public class EmbeddedConnectionResult : ConnectionResult
    {
        public EmbeddedConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode, Process process = null)
            : base(connectionType, connection, openConnectionMode, process)
        {
        }

        public override bool IsOpenedEmbedded
        {
            get { return true; }
        }
    }
}
