using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The connection to the SQL Server database, asked for by its time-out.
    /// </summary>
    public partial class SQLServerConnectionDataSource
    {
        /// <summary>
        /// A connection to the database with the given time-out (the default one when null): a null argument asks for
        /// the default time-out, not for a null connection string.
        /// </summary>
        public new IDbConnection CreateDbConnection(int? connectTimeout = null)
        {
            return base.CreateDbConnection(connectTimeout);
        }
    }
}
