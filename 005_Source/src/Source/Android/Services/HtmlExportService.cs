/*
 * Builds HTML export text for connections as IHtmlExportService, mostly by forwarding to the
 * static HtmlExportManager. The row, date, link, password, phone, Skype and tag writers take a
 * caller-owned StringBuilder, so the order of the caller's calls sets the order of the output. Two
 * members do their own work. ToDateString formats a nullable date with FormatManager's date
 * format. The four-argument WriteItemContent wraps a section between WriteItemContentStart and
 * WriteItemContentEnd.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;


namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The HtmlExportService is responsible to export the connections to HTML
    /// </summary>
    public class HtmlExportService : IHtmlExportService
    {
		#region IService Members

		public string ServiceName
		{
			get
			{
				return nameof(HtmlExportService);
			}
		}

		#endregion

		#region IHtmlExportService Members

		public string Export(List<Connection> connections, string title, HtmlExportParameters parameters)
		{
			return HtmlExportManager.Export(connections, title, parameters);
		}

		/// <summary>
		/// The interface name and the manager name differ: this forwards to
		/// HtmlExportManager.GetRowLabel.
		/// </summary>
		public string GetLabelValueRow(string className, string labelValue)
		{
			return HtmlExportManager.GetRowLabel(className, labelValue);
		}

		public string GetProtectedBlock(string data, HtmlExportParameters parameters)
		{
			return HtmlExportManager.GetProtectedBlock(data, parameters);
		}

		/// <summary>
		/// A null date returns an empty string instead of throwing on .Value. Any other date is
		/// formatted with whatever pattern FormatManager.GetDateFormat returns on this call.
		/// </summary>
		public string ToDateString(DateTime? dateTime)
		{
			if (!dateTime.HasValue)
				return string.Empty;

			return dateTime.Value.ToString(FormatManager.GetDateFormat());
		}

		/// <summary>
		/// Returns early when the section is null or its text is empty, so no empty wrapper is
		/// written into div. Otherwise the three steps must run in order (start, append, end) so
		/// the section text lands inside the wrapper markup.
		/// </summary>
		public void WriteItemContent(StringBuilder section, string htmlStyleName, string imageStyleName, StringBuilder div)
		{
			if (section == null || string.IsNullOrEmpty(section.ToString()))
				return;

			WriteItemContentStart(htmlStyleName, div);
			div.Append(section);
			WriteItemContentEnd(div);
		}

		public void WriteItemContent(StringBuilder sectionGeneral, string htmlStyleName, StringBuilder div)
		{
			HtmlExportManager.WriteItemContent(sectionGeneral, htmlStyleName, div);
		}

		public void WriteItemContentEnd(StringBuilder div)
		{
			HtmlExportManager.WriteItemContentEnd(div);
		}

		public void WriteItemContentStart(string htmlStyleName, StringBuilder div)
		{
			HtmlExportManager.WriteItemContentStart(htmlStyleName, div);
		}

		/// <summary>
		/// Forwards to the manager's WriteRow with no preserveLineBreaks argument, unlike WriteRow
		/// below.
		/// </summary>
		public void WriteLabelRow(string className, string label, string value, StringBuilder body, bool htmlEncode = true)
		{
			HtmlExportManager.WriteRow(className, label, value, body, htmlEncode);
		}

		public void WriteRow(
			string className,
			string label,
			string value,
			StringBuilder body,
			bool htmlEncode = true,
			bool preserveLineBreaks = false)
		{
			HtmlExportManager.WriteRow(className, label, value, body, htmlEncode, preserveLineBreaks);
		}

		public void WriteRowDate(string className, string label, DateTime? date, StringBuilder body, bool longDateFormat = false)
		{
			HtmlExportManager.WriteRowDate(className, label, date, body, longDateFormat);
		}

		/// <summary>
		/// svgName defaults to an empty string and palette to ImagePaletteType.Default at this
		/// level. Both are passed on as given.
		/// </summary>
		public void WriteRowHref(string className, string label, string href, StringBuilder body, string svgName = "", ImagePaletteType palette = ImagePaletteType.Default)
		{
			HtmlExportManager.WriteRowHref(className, label, href, body, svgName, palette);
		}

		/// <summary>
		/// All eight arguments, including parameters and allowRevealPassword, are passed to the
		/// manager in the same order.
		/// </summary>
		public void WriteRowPassword(string className, string label, string value, HtmlExportParameters parameters, StringBuilder body, bool allowRevealPassword = false, bool htmlEncode = true, bool preserveLineBreaks = false)
		{
			HtmlExportManager.WriteRowPassword(className, label, value, parameters, body, allowRevealPassword, htmlEncode, preserveLineBreaks);
		}

		public void WriteRowPhone(string className, string label, string phone, StringBuilder body)
		{
			HtmlExportManager.WriteRowPhone(className, label, phone, body);
		}

		public void WriteRowSkype(string className, string label, string phoneOrUsername, StringBuilder body)
		{
			HtmlExportManager.WriteRowSkype(className, label, phoneOrUsername, body);
		}

		public void WriteRowTags(string className, string label, IEnumerable<string> ilist, StringBuilder body)
		{
			HtmlExportManager.WriteRowTags(className, label, ilist, body);
		}
		#endregion

	}
}
