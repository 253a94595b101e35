using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Whether an entry may be used now: the days and hours of the entry and those of the data source must both allow it.
    /// </summary>
    public static class TimeBasedConnectionUsageManager
    {
        /// <param name="connectionSettings">The days and hours of the entry (or of the folder it inherits them from).</param>
        /// <param name="dataSourceSettings">The days and hours of the data source.</param>
        /// <param name="utcNow">The time now: the server's, or the device's when offline.</param>
        /// <param name="isOffline">Whether <paramref name="utcNow"/> is the device's time.</param>
        public static bool HasAccess(TimeBasedUsageSettings connectionSettings, TimeBasedUsageSettings dataSourceSettings, DateTime utcNow, bool isOffline)
        {
            var now = utcNow.Kind == DateTimeKind.Local ? utcNow : DateTime.SpecifyKind(utcNow, DateTimeKind.Utc).ToLocalTime();
            return IsAllowed(connectionSettings, now) && IsAllowed(dataSourceSettings, now);
        }

        private static bool IsAllowed(TimeBasedUsageSettings settings, DateTime now)
        {
            if (settings == null)
            {
                return true;
            }

            if (settings.TimeBasedUsageDays != TimeBasedConnectionUsageDays.None && (settings.TimeBasedUsageDays & ToDay(now.DayOfWeek)) == 0)
            {
                return false;
            }

            if (settings.TimeBasedUsageHours == TimeBasedConnectionUsageHours.None || !settings.TimeBasedUsageStartTime.HasValue || !settings.TimeBasedUsageEndTime.HasValue)
            {
                return true;
            }

            var start = settings.TimeBasedUsageStartTime.Value.TimeOfDay;
            var end = settings.TimeBasedUsageEndTime.Value.TimeOfDay;
            var time = now.TimeOfDay;

            // A range that ends before it starts goes over midnight.
            return start <= end ? time >= start && time <= end : time >= start || time <= end;
        }

        private static TimeBasedConnectionUsageDays ToDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday: return TimeBasedConnectionUsageDays.Monday;
                case DayOfWeek.Tuesday: return TimeBasedConnectionUsageDays.Tuesday;
                case DayOfWeek.Wednesday: return TimeBasedConnectionUsageDays.Wednesday;
                case DayOfWeek.Thursday: return TimeBasedConnectionUsageDays.Thursday;
                case DayOfWeek.Friday: return TimeBasedConnectionUsageDays.Friday;
                case DayOfWeek.Saturday: return TimeBasedConnectionUsageDays.Saturday;
                default: return TimeBasedConnectionUsageDays.Sunday;
            }
        }
    }
}
