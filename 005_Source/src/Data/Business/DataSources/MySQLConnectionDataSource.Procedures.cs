namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The names of the stored procedures of a MySQL data source.
    /// </summary>
    public partial class MySQLConnectionDataSource
    {
        /// <summary>
        /// What the names of the stored procedures of the data source start with: its table prefix.
        /// </summary>
        internal string DataSourcePrefix => SQLTablePrefix;
    }
}
