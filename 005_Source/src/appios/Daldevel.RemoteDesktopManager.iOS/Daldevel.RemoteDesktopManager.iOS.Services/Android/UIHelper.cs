/*
 * Builds display text for durations and picks date and time format patterns. FormatTimeSpan splits
 * a count of seconds into day, hour, minute and second parts with localized unit labels. The three
 * format getters choose their culture the same way: LocalizationManager.OriginalCultureInfo when
 * it is set, otherwise the current thread's UI culture.
 */
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Globalization;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Services
{
    public static class UIHelper
    {
        public static string FormatTimeSpan(TimeSpan timeSpan)
        {
            // The cast drops fractional seconds, so 90.9 seconds is formatted as 1 minute and 30
            // seconds.
            return FormatTimeSpan((int)timeSpan.TotalSeconds);
        }

        public static string FormatTimeSpan(int seconds)
        {
            string days = string.Empty;
            string hours = string.Empty;
            string minutes = string.Empty;
            string seconds_str = string.Empty;
            //Days
            int days_i = (int)seconds / 24 / 60 / 60;
            // Example: 90061 seconds gives 1 day and leaves 3661, then 1 hour leaves 61, then 1
            // minute leaves 1 second; a unit with a zero count is left out.
            if (days_i > 0)
            {
                days = days_i.ToString() + " " + Properties.UIResources.lblDayLowercase + " ";
                seconds -= days_i * 24 * 60 * 60;
            }
            //Hours
            int hours_i = (int)seconds / (60 * 60);
            if (hours_i > 0)
            {
                hours = hours_i.ToString() + " " + Properties.UIResources.lblHourLowercase + " ";
                seconds -= hours_i * 60 * 60;
            }
            //Min
            int min_i = (int)seconds / 60;
            if (min_i > 0)
            {
                minutes = min_i.ToString() + " " + Properties.UIResources.lblMinLowercase + " ";
                seconds -= min_i * 60;
            }
            //Sec
            if (seconds == 0)
            {
                // This branch runs whenever the remainder is zero, so 3600 still ends with a
                // zero-second part; negative input skips every branch and returns an empty string.
                seconds_str = "0 " + Properties.UIResources.lblSecLowercase;
            }
            else if (seconds > 0)
            {
                seconds_str = seconds.ToString() + " " + Properties.UIResources.lblSecLowercase;
            }
            return (days + hours + minutes + seconds_str).TrimEnd();
        }

        public static string GetDateFormat(bool longDateFormat = false)
        {
            // A set OriginalCultureInfo takes priority over the thread's UI culture.
            CultureInfo culture = LocalizationManager.OriginalCultureInfo != null ? RemoteDesktopManager.Managers.LocalizationManager.OriginalCultureInfo : Thread.CurrentThread.CurrentUICulture;
            var dateTimeFormat = culture.DateTimeFormat;

            return longDateFormat ? dateTimeFormat.LongDatePattern : dateTimeFormat.ShortDatePattern;
        }

        public static string GetDateTimeFormat(bool longDateFormat = false, bool longTimeFormat = false)
        {
            CultureInfo culture = LocalizationManager.OriginalCultureInfo != null ? LocalizationManager.OriginalCultureInfo : Thread.CurrentThread.CurrentUICulture;
            var dateTimeFormat = culture.DateTimeFormat;

            // When both flags are set, both long patterns are used; a single flag pairs its long
            // pattern with the short pattern of the other half.
            if (longDateFormat && longTimeFormat)
            {
                return dateTimeFormat.LongDatePattern + " " + dateTimeFormat.LongTimePattern;
            }

            if (longDateFormat)
            {
                return dateTimeFormat.LongDatePattern + " " + dateTimeFormat.ShortTimePattern;
            }

            if (longTimeFormat)
            {
                return dateTimeFormat.ShortDatePattern + " " + dateTimeFormat.LongTimePattern;
            }

            return dateTimeFormat.ShortDatePattern + " " + dateTimeFormat.ShortTimePattern;
        }

        public static string GetTimeFormat(bool longDateFormat = false)
        {
            CultureInfo culture = LocalizationManager.OriginalCultureInfo != null ? LocalizationManager.OriginalCultureInfo : Thread.CurrentThread.CurrentUICulture;
            var dateTimeFormat = culture.DateTimeFormat;

            // Despite its name, the flag chooses between the long and short time patterns; no date
            // pattern is used.
            return longDateFormat ? dateTimeFormat.LongTimePattern : dateTimeFormat.ShortTimePattern;
        }
    }
}
