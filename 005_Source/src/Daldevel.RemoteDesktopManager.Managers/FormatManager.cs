using System;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Formats dates, durations and sizes for display, in the culture of the user.
    /// </summary>
    public static class FormatManager
    {
        private static readonly string[] SizeUnits = { "bytes", "KB", "MB", "GB", "TB" };

        private static DateTimeFormatInfo DateTimeFormat => CultureInfo.CurrentCulture.DateTimeFormat;

        /// <summary>
        /// Formats a size: "512 bytes", "1.5 MB"; <paramref name="showBytes"/> adds the exact number of bytes.
        /// </summary>
        public static string FormatByteToString(long size, bool showBytes)
        {
            double value = size;
            var unit = 0;
            while (Math.Abs(value) >= 1024 && unit < SizeUnits.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            var text = value.ToString(unit == 0 ? "0" : "0.##", CultureInfo.CurrentCulture) + " " + SizeUnits[unit];
            return showBytes && unit > 0 ? text + " (" + size.ToString("N0", CultureInfo.CurrentCulture) + " bytes)" : text;
        }

        public static string FormatDate(DateTime date, bool longFormat)
        {
            return date.ToString(GetDateFormat(longFormat), CultureInfo.CurrentCulture);
        }

        public static string FormatFileSize(long size)
        {
            return FormatByteToString(size, false);
        }

        /// <summary>
        /// Formats a duration: "2 d 03:04:05", "03:04:05".
        /// </summary>
        public static string FormatTimeSpan(TimeSpan timeSpan)
        {
            var time = timeSpan.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);
            return timeSpan.Days > 0 ? timeSpan.Days.ToString(CultureInfo.CurrentCulture) + " d " + time : time;
        }

        public static string GetDateFormat(bool longFormat = false)
        {
            return longFormat ? DateTimeFormat.LongDatePattern : DateTimeFormat.ShortDatePattern;
        }

        public static string GetDateTimeFormat(bool longFormat, bool withSeconds)
        {
            return GetDateFormat(longFormat) + " " + (withSeconds ? DateTimeFormat.LongTimePattern : DateTimeFormat.ShortTimePattern);
        }
    }
}
