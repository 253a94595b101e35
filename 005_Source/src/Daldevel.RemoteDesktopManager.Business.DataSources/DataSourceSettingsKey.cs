namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A feature of the data source settings that a server stores from a given version on.
    /// </summary>
    public class DataSourceSettingsKey
    {
        public DataSourceSettingsKey(string dbKey)
        {
            this.DBKey = dbKey;
        }

        /// <summary>
        /// The server version from which the setting is stored in the database.
        /// </summary>
        public string DBKey { get; }
    }
}
