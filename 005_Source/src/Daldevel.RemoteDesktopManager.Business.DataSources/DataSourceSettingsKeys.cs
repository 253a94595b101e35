namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The data source settings that depend on the version of the RDM Server.
    /// </summary>
    public static class DataSourceSettingsKeys
    {
        public static readonly DataSourceSettingsKey SupportCheckinOverride = new DataSourceSettingsKey("2019.1");

        public static readonly DataSourceSettingsKey SupportLocks = new DataSourceSettingsKey("6.0");
    }
}
