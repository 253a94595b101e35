using System;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The security settings of a <see cref="Connection"/>: permissions, check out and time based access.
    /// </summary>
    public partial class SecurityConnection
    {
        public SecurityRoleOverride RoleOverride { get; set; }

        public CheckOutMode CheckOutMode { get; set; }

        public CheckOutCommentMode CheckOutCommentMode { get; set; }

        public AllowOffline AllowOffline { get; set; }

        public TimeBasedConnectionUsageDays TimeBasedUsageDays { get; set; }

        public TimeBasedConnectionUsageHours TimeBasedUsageHours { get; set; }

        public DateTime? TimeBasedUsageStartTime { get; set; }

        public DateTime? TimeBasedUsageEndTime { get; set; }

        public TimeBasedUsageSettings ToTimeBasedUsageSettings()
        {
            return new TimeBasedUsageSettings
            {
                TimeBasedUsageDays = TimeBasedUsageDays,
                TimeBasedUsageHours = TimeBasedUsageHours,
                TimeBasedUsageStartTime = TimeBasedUsageStartTime,
                TimeBasedUsageEndTime = TimeBasedUsageEndTime
            };
        }

        /// <summary>
        /// A text that changes whenever a permission of the entry changes.
        /// </summary>
        public string GetPermissionStamp()
        {
            return string.Join("|",
                RoleOverride.ToString(),
                CheckOutMode.ToString(),
                CheckOutCommentMode.ToString(),
                AllowOffline.ToString(),
                ((int)TimeBasedUsageDays).ToString(CultureInfo.InvariantCulture),
                TimeBasedUsageHours.ToString(),
                FormatTime(TimeBasedUsageStartTime),
                FormatTime(TimeBasedUsageEndTime));
        }

        private static string FormatTime(DateTime? time)
        {
            return time.HasValue ? time.Value.ToString("o", CultureInfo.InvariantCulture) : string.Empty;
        }
    }
}
