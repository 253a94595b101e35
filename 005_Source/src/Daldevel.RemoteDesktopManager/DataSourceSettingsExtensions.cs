using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Conversions of the settings of a data source (a type of the server API client).
    /// </summary>
    public static class DataSourceSettingsExtensions
    {
        /// <summary>
        /// The settings as the server saves them.
        /// </summary>
        public static DataSourceSettingsEntity ToDataSourceSettingsEntity(this DataSourceSettings dataSourceSettings)
        {
            return RDMSBusinessHelper.ToDataSourceSettingsEntity(dataSourceSettings);
        }

        /// <summary>
        /// The days and hours the data source may be used; the settings of a data source hold no such limit.
        /// </summary>
        public static TimeBasedUsageSettings ToTimeBasedUsageSettings(this DataSourceSettings dataSourceSettings)
        {
            return new TimeBasedUsageSettings();
        }
    }
}
