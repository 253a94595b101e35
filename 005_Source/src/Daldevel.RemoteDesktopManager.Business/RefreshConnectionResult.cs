namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether the entries were reloaded, and the up-to-date instances of the entries asked for.
    /// </summary>
    public class RefreshConnectionResult
    {
        public RefreshConnectionResult(bool hasRefreshed)
            : this(hasRefreshed, new Connection[0])
        {
        }

        public RefreshConnectionResult(bool hasRefreshed, Connection connection)
            : this(hasRefreshed, connection == null ? new Connection[0] : new[] { connection })
        {
        }

        public RefreshConnectionResult(bool hasRefreshed, Connection[] connections)
        {
            this.HasRefreshed = hasRefreshed;
            this.Connections = connections ?? new Connection[0];
        }

        public Connection[] Connections { get; }

        public bool HasRefreshed { get; }
    }
}
