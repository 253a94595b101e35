namespace Daldevel.RemoteDesktopManager.Business.DataSources.MySQL
{
    /// <summary>
    /// Provides MySQL-specific definitions for the managed Handbook subdatasource.
    /// </summary>
    public class MySQLHandbookSubDataSource : DatabaseHandbookSubDataSource
    {
    }
}
