using System;

namespace Daldevel.Utils
{
    /// <summary>
    /// Date helpers.
    /// </summary>
    public static class DateUtils
    {
        /// <summary>
        /// Midnight at the start of the day of <paramref name="date"/>, in the same kind.
        /// </summary>
        public static DateTime GetStartOfDay(DateTime date)
        {
            return date.Date;
        }
    }
}
