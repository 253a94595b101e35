using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The days and hours during which an entry (or a data source) may be used.
    /// </summary>
    public class TimeBasedUsageSettings
    {
        public TimeBasedConnectionUsageDays TimeBasedUsageDays { get; set; }

        public TimeBasedConnectionUsageHours TimeBasedUsageHours { get; set; }

        public DateTime? TimeBasedUsageStartTime { get; set; }

        public DateTime? TimeBasedUsageEndTime { get; set; }
    }
}
