using System;
using System.Globalization;
using System.Net;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Writes the HTML tables of the data source information page.
    /// </summary>
    public static class DataSourceInformationManager
    {
        public static void AddHeader(StringBuilder sb, string title, string cssClass)
        {
            sb.AppendLine("<h2 class=\"" + Encode(cssClass) + "\">" + Encode(title) + "</h2>");
        }

        /// <summary>
        /// Starts a two column table.
        /// </summary>
        /// <param name="sb">The page.</param>
        /// <param name="caption">The caption of the table, none when null.</param>
        /// <param name="labelColumnClass">The class of the label column.</param>
        /// <param name="valueColumnClass">The class of the value column.</param>
        /// <param name="tableClass">The class of the table.</param>
        public static void BeginTable(StringBuilder sb, string caption, string labelColumnClass, string valueColumnClass, string tableClass = null)
        {
            sb.AppendLine(string.IsNullOrEmpty(tableClass) ? "<table>" : "<table class=\"" + Encode(tableClass) + "\">");
            if (!string.IsNullOrEmpty(caption))
            {
                sb.AppendLine("<caption>" + Encode(caption) + "</caption>");
            }

            sb.AppendLine("<colgroup><col class=\"" + Encode(labelColumnClass) + "\" /><col class=\"" + Encode(valueColumnClass) + "\" /></colgroup>");
        }

        public static void EndTable(StringBuilder sb)
        {
            sb.AppendLine("</table>");
        }

        /// <summary>
        /// Adds an empty row spanning the columns, to separate the groups of rows.
        /// </summary>
        public static void AddRow(StringBuilder sb, int columnCount)
        {
            sb.AppendLine("<tr><td colspan=\"" + columnCount.ToString(CultureInfo.InvariantCulture) + "\">&nbsp;</td></tr>");
        }

        public static void AddRow(StringBuilder sb, string label, bool value, string cssClass = null)
        {
            AddRow(sb, label, value ? "Yes" : "No", null, null, cssClass);
        }

        /// <summary>
        /// Adds a row: the label, the value and its details (each on its own line).
        /// </summary>
        public static void AddRow(StringBuilder sb, string label, string value, string detail = null, string secondDetail = null, string cssClass = null)
        {
            var text = Encode(value);
            foreach (var line in new[] { detail, secondDetail })
            {
                if (!string.IsNullOrEmpty(line))
                {
                    text += "<br />" + Encode(line);
                }
            }

            sb.AppendLine((string.IsNullOrEmpty(cssClass) ? "<tr>" : "<tr class=\"" + Encode(cssClass) + "\">") + "<td>" + Encode(label) + "</td><td>" + text + "</td></tr>");
        }

        /// <summary>
        /// Adds a row with a bar filled to the percentage (0 to 100).
        /// </summary>
        public static void AddRowBarChart(StringBuilder sb, string label, double percentage, string text)
        {
            var width = double.IsNaN(percentage) || double.IsInfinity(percentage) ? 0 : percentage < 0 ? 0 : percentage > 100 ? 100 : percentage;
            sb.AppendLine("<tr><td>" + Encode(label) + "</td><td><div class=\"bar\"><div class=\"barValue\" style=\"width:"
                + width.ToString("0.#", CultureInfo.InvariantCulture) + "%\"></div></div>" + Encode(text) + "</td></tr>");
        }

        /// <summary>
        /// The information page of the data source.
        /// </summary>
        public static string Export(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
            {
                return null;
            }

            var content = dataSource.Information?.CreateContent(dataSource.OfflineMode, OfflineManager.OfflineFileName(dataSource), null);
            return "<html><body>" + Environment.NewLine + content + "</body></html>";
        }

        private static string Encode(string value)
        {
            return WebUtility.HtmlEncode(value ?? string.Empty);
        }
    }
}
