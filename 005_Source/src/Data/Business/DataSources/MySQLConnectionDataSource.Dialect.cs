using System.Data;
using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// What MySQL writes differently from the SQL the database data sources share.
    /// </summary>
    public partial class MySQLConnectionDataSource
    {
        private static readonly Regex BracketedName = new Regex(@"\[([^\[\]]+)\]", RegexOptions.Compiled);
        private static readonly Regex ProcedureName = new Regex(@"^\w+$", RegexOptions.Compiled);

        /// <summary>
        /// A connection to the database with the given time-out (the default one when null): a null argument asks for
        /// the default time-out, not for a null connection string.
        /// </summary>
        public new IDbConnection CreateDbConnection(int? connectTimeout = null)
        {
            return base.CreateDbConnection(connectTimeout);
        }

        /// <summary>
        /// MySQL quotes names with backticks where the shared SQL puts them in brackets; a command that is only a name
        /// calls that stored procedure with the parameters of the command.
        /// </summary>
        public override void PrepareDbCommand(IDbCommand dbCommand)
        {
            base.PrepareDbCommand(dbCommand);
            dbCommand.CommandText = BracketedName.Replace(dbCommand.CommandText, "`$1`");
            if (ProcedureName.IsMatch(dbCommand.CommandText))
            {
                dbCommand.CommandType = CommandType.StoredProcedure;
            }
        }
    }
}
