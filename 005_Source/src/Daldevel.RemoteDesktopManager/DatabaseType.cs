namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The database engine of a database data source.
    /// </summary>
    public enum DatabaseType
    {
        SQLSERVER = 0,
        MYSQL = 1,
        SQLITE = 2
    }
}
