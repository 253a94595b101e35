namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The connection strings of the database entries (see <see cref="Managers.ConnectionStringManager"/>).
    /// </summary>
    public class ConnectionStringService : IConnectionStringService
    {
        public string ServiceName => nameof(ConnectionStringService);
    }
}
