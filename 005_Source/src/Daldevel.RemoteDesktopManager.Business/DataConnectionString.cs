namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A connection string as it moves between entries (a credential entry of the connection string type gives it to
    /// the entries that use it).
    /// </summary>
    public class DataConnectionString
    {
        public string ConnectionString { get; set; }
    }
}
