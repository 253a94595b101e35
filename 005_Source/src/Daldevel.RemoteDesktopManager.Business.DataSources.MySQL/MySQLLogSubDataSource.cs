namespace Daldevel.RemoteDesktopManager.Business.DataSources.MySQL
{
    /// <summary>
    /// Provides MySQL-specific definitions for the managed Log subdatasource: the logs are kept in the database.
    /// </summary>
    public class MySQLLogSubDataSource : DatabaseLogSubDataSource
    {
        public override bool IsSupported
        {
            get { return true; }
        }
    }
}
