namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// How the SQLite database keeps the GUIDs.
    /// </summary>
    public partial class SQLiteConnectionDataSource
    {
        /// <summary>
        /// The GUIDs are kept as text, as the IDs the data source stores as strings are: both compare equal.
        /// </summary>
        protected override string InjectAdvancedSettings(string connectionString)
        {
            string result = base.InjectAdvancedSettings(connectionString);

            if (!result.Contains("BinaryGUID"))
            {
                result += "BinaryGUID=False;";
            }

            return result;
        }
    }
}
