namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Whether the SQL Server data source is an Azure SQL database.
    /// </summary>
    public partial class SQLServerConnectionDataSource : DatabaseConnectionDataSource
    {
        /// <summary>
        /// An Azure SQL database can be queried with any login mode.
        /// </summary>
        private bool m_ => SqlAzure;
    }
}
