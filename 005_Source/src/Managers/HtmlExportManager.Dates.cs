using System;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The date rows of the HTML export.
    /// </summary>
    public static partial class HtmlExportManager
    {
        /// <summary>
        /// Writes a row with a date, in the long format (with the time) or the short one; nothing when there is no date.
        /// </summary>
        public static void WriteRowDate(string className, string label, DateTime? value, StringBuilder body, bool longDateFormat)
        {
            if (value == null)
            {
                return;
            }

            body.Append(GetRow(GetRowLabel(label, className), GetRowValue(GetRowValueDate(value.Value, longDateFormat), className, true, false)));
        }
    }
}
