namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The changes one synchronizer entry (<see cref="Source"/>) found: entries to add, to delete and to move.
    /// </summary>
    public class SyncConnectionAction
    {
        public SyncConnectionAction(Connection source, Connection[] newConnections, Connection[] deletedConnections, Connection[] movedConnections)
        {
            this.Source = source;
            this.NewConnections = newConnections ?? new Connection[0];
            this.DeletedConnections = deletedConnections ?? new Connection[0];
            this.MovedConnections = movedConnections ?? new Connection[0];
        }

        public Connection[] DeletedConnections { get; }

        public Connection[] MovedConnections { get; }

        public Connection[] NewConnections { get; }

        public Connection Source { get; }
    }
}
