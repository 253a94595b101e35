/*
 * Builds a self-contained HTML inventory report from one InventorySystemInformation snapshot.
 * GetSystemInformationHtml is the public entry point. It gathers a style fragment with an embedded
 * icon for each section, writes a title block, and then runs the section writers in a fixed order,
 * each appending markup to one shared StringBuilder. Most writers reflect over the public
 * properties of each inventory object. They label every property through a resource key of "lbl"
 * plus its name and format the value through GetPropertyValue, which applies the
 * InventoryAttribute options. The head, with the manifest CSS and the style fragments, is
 * assembled last and placed in front of the body.
 */
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static and stateless: every method works only on its arguments and the StringBuilder passed
    /// in, so output depends only on the snapshot, the resources and the current clock.
    /// </summary>
    public static class InventoryManager
    {

        #region Public methods

        /// <summary>
        /// Returns an empty string when the resize yields null, so a missing icon drops the whole
        /// fragment for that section rather than emitting broken markup.
        /// </summary>
        public static string GetDefaultHtmlStyle(Core.Graphics.IImage largeImage, string htmlStyleName)
        {
            // Doubled braces are String.Format escapes for literal CSS braces; {0} becomes the
            // section class suffix and {1} the Base64 PNG text placed after the style block.
            const string v = @"<div class=""exportHtmlSection exportHtmlSection"">
				<div class=""exportHtmlSection-Header"">
					<style>
						.exportHtmlSection-Large {{
							display: flex;
						}}
						.exportHtmlSection-Large__{0} {{
							display:block;
						}}
					</style>{1}
				</div>";
            // The icon is scaled to a square whose width and height are both
            // ValueHelper.IntDefaultCopyImageSize before encoding, which keeps the embedded Base64
            // text bounded.
            Core.Graphics.IImage image = ImageUtilsService.ResizeImage(largeImage, ValueHelper.IntDefaultCopyImageSize, ValueHelper.IntDefaultCopyImageSize);
            if (image != null)
            {
                return String.Format(v, htmlStyleName, ImageUtilsService.ImageToBase64(image, ImageFormat.Png));
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns an empty string for a null snapshot; otherwise it returns head and body markup
        /// in which each section appears only when its data is present.
        /// </summary>
        public static string GetSystemInformationHtml(InventorySystemInformation remoteSystemInformation, string title)
        {
            if (remoteSystemInformation == null)
                return String.Empty;

            StringBuilder html = new StringBuilder();

            StringBuilder htmlDivBody = new StringBuilder();
            StringBuilder strStyle = new StringBuilder();
            // The style fragments are collected here but appended to the head only at the end,
            // after the CSS text loaded from the manifest.
            strStyle.AppendLine(String.Empty);
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionHardwareLarge, "exportHtmlSection-Hardware"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionNetworkLarge, "exportHtmlSection-Network"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionDriveLarge, "exportHtmlSection-Drive"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionUserLarge, "exportHtmlSection-Local_Accounts"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionSerialLarge, "exportHtmlSection-Serial_Number"));
            // Three section classes reuse the same serial icon, and two of them differ only by an
            // underscore, so either class spelling gets a style.
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionSerialLarge, "exportHtmlSection-SerialNumber"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.RibbonPrinterLarge, "exportHtmlSection-Printers"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionProcessorLarge, "exportHtmlSection-Processors"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.RibbonKeyboardRedirectLarge, "exportHtmlSection-Keyboards"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionVideoLarge, "exportHtmlSection-Videos"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionSoundLarge, "exportHtmlSection-Sound"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionMemoryLarge, "exportHtmlSection-Memory"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionSerialLarge, "exportHtmlSection-CDRoms"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionDesktopSizeLarge, "exportHtmlSection-Monitors"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.RibbonShareLarge, "exportHtmlSection-Shares"));
            strStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionStartUpLarge, "exportHtmlSection-StartUp"));

            htmlDivBody.AppendLine(@"<div class=""exportHtmlSection exportHtmlSection-Title"">");
            htmlDivBody.AppendLine(@"<div class=""exportHtmlSection-Header""></div>");
            htmlDivBody.AppendLine(@"<div class=""exportHtmlSection-Body"">");

            // The timestamp is the local time when the report is built; "hh" with "tt" gives a
            // 12-hour clock with an AM/PM designator, e.g. 2024-03-05 02:07:09 PM.
            htmlDivBody.AppendLine(String.Format(@"								<h1 id=""title"" style=""float:right;"">{0}<br />{1}</h1>", title, DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss tt")));
            htmlDivBody.AppendLine("				</div>");

            // Shared scratch variable: each section below overwrites it before use, so no value
            // carries from one section to the next.
            object[] devices = null;
            // The system-information block and the hardware sections are written only if at least
            // one of these seven properties is set; each sub-writer then performs its own null and
            // empty check.
            if (remoteSystemInformation.OperatingSystem != null ||
                remoteSystemInformation.Processors != null ||
                remoteSystemInformation.Memory != null ||
                remoteSystemInformation.CDRoms != null ||
                remoteSystemInformation.SoundDevice != null ||
                remoteSystemInformation.Videos != null ||
                remoteSystemInformation.Monitors != null)
            {
                // Writing system information
                WriteSystemInformationHtml(remoteSystemInformation, htmlDivBody);

                // The "as object[]" cast works for arrays of reference types through array
                // covariance; any other value gives null, and WriteHtmlSubFieldWithProperties then
                // writes nothing for that section.
                devices = (remoteSystemInformation.Processors as object[]);
                WriteHtmlSubFieldWithProperties(
                    devices,
                    htmlDivBody,
                    UIResources.gbProcessor,
                    "Name",
                    "exportHtmlSubSection",
                    "exportHtmlSubSectionHeader",
                    SymbolStyle.None);
                devices = (remoteSystemInformation.Memory as object[]);
                WriteHtmlSubFieldWithProperties(
                    devices,
                    htmlDivBody,
                    UIResources.gbMemory,
                    "Name",
                    "exportHtmlSubSection",
                    "exportHtmlSubSectionHeader",
                    SymbolStyle.None);
                devices = (remoteSystemInformation.CDRoms as object[]);
                WriteHtmlSubFieldWithProperties(
                    devices,
                    htmlDivBody,
                    UIResources.gbCDRom,
                    "Name",
                    "exportHtmlSubSection",
                    "exportHtmlSubSectionHeader",
                    SymbolStyle.Bullet);
                devices = (remoteSystemInformation.SoundDevice as object[]);
                WriteHtmlSubFieldWithProperties(
                    devices,
                    htmlDivBody,
                    UIResources.gbSound,
                    "Name",
                    "exportHtmlSubSection",
                    "exportHtmlSubSectionHeader",
                    SymbolStyle.None);
                devices = (remoteSystemInformation.Videos as object[]);
                WriteHtmlSubFieldWithProperties(
                    devices,
                    htmlDivBody,
                    UIResources.gbVideo,
                    "Name",
                    "exportHtmlSubSection",
                    "exportHtmlSubSectionHeader",
                    SymbolStyle.None);
                devices = (remoteSystemInformation.Monitors as object[]);
                WriteHtmlSubFieldWithProperties(
                    devices,
                    htmlDivBody,
                    UIResources.gbMonitors,
                    "Name",
                    "exportHtmlSubSection",
                    "exportHtmlSubSectionHeader",
                    SymbolStyle.None);
                // Devices are written inside the hardware group, so they are omitted whenever all
                // seven properties tested above are null, even if Devices itself is set.
                WriteUsbDevices(remoteSystemInformation, htmlDivBody);
            }

            // These later sections are independent of the hardware group, and each one depends
            // only on its own array.
            if (remoteSystemInformation.LogicalDrives != null)
            {
                devices = (remoteSystemInformation.LogicalDrives as object[]);
                WriteHtmlSubFieldWithProperties(
                    devices,
                    htmlDivBody,
                    UIResources.gbLogicalDrives,
                    "Name",
                    "exportHtmlSubSection",
                    "exportHtmlSubSectionHeader",
                    SymbolStyle.Bullet);
            }
            if (remoteSystemInformation.NetworkAdapters != null)
            {
                devices = (remoteSystemInformation.NetworkAdapters as object[]);
                WriteHtmlSubFieldWithProperties(
                    devices,
                    htmlDivBody,
                    UIResources.gbNetworkAdapters,
                    "Description",
                    "exportHtmlSubSection",
                    "exportHtmlSubSectionHeader",
                    SymbolStyle.Bullet);
            }
            if (remoteSystemInformation.Shares != null)
            {
                devices = (remoteSystemInformation.Shares as object[]);
                WriteHtmlSubFieldWithProperties(
                    devices,
                    htmlDivBody,
                    UIResources.lblShares,
                    "Name",
                    "exportHtmlSubSection",
                    "exportHtmlSubSectionHeader",
                    SymbolStyle.Bullet);
            }
            // Printers and products have dedicated writers because they need a different layout;
            // those writers also return early for an empty array.
            if (remoteSystemInformation.Printers != null)
            {
                WritePrinters(remoteSystemInformation, htmlDivBody);
            }
            if (remoteSystemInformation.LocalAccounts != null)
            {
                devices = (remoteSystemInformation.LocalAccounts as object[]);
                WriteHtmlSubFieldWithProperties(
                    devices,
                    htmlDivBody,
                    UIResources.gbLocalAccounts,
                    "Name",
                    "exportHtmlSubSection",
                    "exportHtmlSubSectionHeader",
                    SymbolStyle.Bullet);
            }
            if (remoteSystemInformation.Products != null)
            {
                WriteProduct(remoteSystemInformation, htmlDivBody);
            }
            if (remoteSystemInformation.QuickFixEngineerings != null)
            {
                WriteQuickFixEngineering(remoteSystemInformation, htmlDivBody);
            }

            // End
            htmlDivBody.AppendLine("				</div>");

            // The head is built after the body so the style fragments gathered above can go into
            // it; the report starts directly with the head element.
            html.AppendLine("	<head>");
            html.AppendFormat("		<title>{0}</title>", title);
            html.AppendLine();
            html.AppendLine("		<meta charset = \"UTF-8\">");
            html.AppendLine("		<style type =\"text/css\"> ");
            // The base stylesheet is embedded CSS text read by resource name, and the section icon
            // fragments follow it inside the same style element.
            html.Append(ManifestManager.GetText("SessionInformationStyle.hbs.css"));
            html.Append(strStyle);
            html.AppendLine("	</style>");
            html.AppendLine("	</head>");
            html.AppendLine();
            html.AppendLine("	<body>");
            html.Append(htmlDivBody);
            html.AppendLine("	</body>");

            return html.ToString();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Appends a label and its value only when the value is non-empty; a null or empty value
        /// returns the accumulated text unchanged, so absent fields add nothing.
        /// </summary>
        private static string ConcatWithSpace(string concatString, string newValue, string spaceString)
        {
            // The third argument is the value, not a separator: ConcatWithSpace("", "A", null)
            // returns "".
            if (string.IsNullOrEmpty(spaceString))
                return concatString;
            if (string.IsNullOrEmpty(concatString))
                concatString = string.Empty;

            // The label comes first and the value directly after it, with no separator between
            // them or between entries: "" then ("A","x") then ("B","y") gives "AxBy".
            concatString += String.Format("{0}{1}", newValue, spaceString);
            return concatString;
        }

        /// <summary>
        /// Wraps the computer, BIOS, operating system and motherboard blocks in one section div
        /// with a heading. The call order below is the order they appear in the report.
        /// </summary>
        private static void WriteSystemInformationHtml(InventorySystemInformation systemInformation, StringBuilder sbHtml)
        {
            sbHtml.AppendFormat(@"<div class=""exportHtmlSection exportHtmlSection-SystemInformation"">");
            sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSubSectionHeader\">{0}</h2>", UIResources.lblShowSystemInformation));
            sbHtml.AppendLine(@"<div class=""exportHtmlSection-Body"">");
            // WriteComputerSystemHtml has no heading of its own, so its rows sit directly under
            // the System Information heading.
            WriteComputerSystemHtml(systemInformation, sbHtml);
            WriteBiosHtml(systemInformation, sbHtml);
            WriteOperatingSystemHtml(systemInformation, sbHtml);
            WriteMotherboardHtml(systemInformation, sbHtml);
            sbHtml.AppendLine("<hr align=\"left\" class=\"exportHtmlHr\"/>");
            sbHtml.AppendLine("				</div>");
            sbHtml.AppendLine("				</div>");
        }

        /// <summary>
        /// A BIOS block appears only when Bios is set. A row is written for each public property
        /// whose formatted value is not blank, hidden properties included, because their value is
        /// null.
        /// </summary>
        private static void WriteBiosHtml(InventorySystemInformation systemInformation, StringBuilder sbHtml)
        {
            if (systemInformation.Bios != null)
            {
                sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSection\">{0}</h2>", UIResources.gbBios));
                // GetProperties on the runtime type lists every public instance property,
                // including inherited ones, so adding a property to the model adds a row without
                // changing this code.
                PropertyInfo[] property = systemInformation.Bios.GetType().GetProperties();
                for (int idx = 0; idx < property.Length; idx += 1)
                {
                    PropertyInfo p = property[idx];
                    string detailsTitle = GetPopertyFriendlyName(p);
                    string detailsValue = GetPropertyValue(p, systemInformation.Bios);
                    // GetPopertyFriendlyName falls back to the property name, so in practice the
                    // value decides whether the row is written.
                    if ((!string.IsNullOrWhiteSpace(detailsTitle)) && (!string.IsNullOrWhiteSpace(detailsValue)))
                    {
                        sbHtml.Append(WriteHtmlMemberFormatImpl(p.Name, detailsTitle, detailsValue, false, false));
                    }
                }
            }
        }

        /// <summary>
        /// Requires a non-empty array. All boards are written one after another under a single
        /// heading, with no separator or name row between boards.
        /// </summary>
        private static void WriteMotherboardHtml(InventorySystemInformation systemInformation, StringBuilder sbHtml)
        {
            if (systemInformation.Motherboards != null && Enumerable.Any(systemInformation.Motherboards))
            {
                sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSection\">{0}</h2>", UIResources.gbMotherboard));
                // Each element is dereferenced without a null check, so a null entry in the array
                // throws.
                for (int idx = 0; idx < systemInformation.Motherboards.Length; idx += 1)
                {
                    RemoteMotherboard motherboard = systemInformation.Motherboards[idx];
                    PropertyInfo[] property = motherboard.GetType().GetProperties();
                    for (int index = 0; index < property.Length; index += 1)
                    {
                        PropertyInfo p = property[index];
                        string detailsTitle = GetPopertyFriendlyName(p);
                        string detailsValue = GetPropertyValue(p, motherboard);
                        // The Name property is skipped for every board, although its value has
                        // already been computed by this point.
                        if (p.Name == "Name")
                            continue;
                        if (!string.IsNullOrWhiteSpace(detailsValue))
                        {
                            sbHtml.Append(WriteHtmlMemberFormatImpl(p.Name, detailsTitle, detailsValue, false, false));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns silently when there is no operating system data, and writes no heading in that
        /// case.
        /// </summary>
        private static void WriteOperatingSystemHtml(InventorySystemInformation systemInformation, StringBuilder sbHtml)
        {
            if (systemInformation.OperatingSystem == null)
                return;

            // TotalVirtualMemory + FreePhysicalMemory + FreeVirtualMemory + SizeStored are in kilobytes.
            // To have the real value we multiple by 1024 for each property (of a copy: the caller's stay in kilobytes).
            RemoteOperatingSystem operatingSystem = systemInformation.OperatingSystem.Copy();
            // Worked example: a FreePhysicalMemory of 4,096 becomes 4,194,304 after this line, so
            // it is now expressed in bytes before GetPropertyValue formats it.
            operatingSystem.FreePhysicalMemory *= 1024;
            operatingSystem.FreeVirtualMemory *= 1024;
            operatingSystem.SizeStoredInPagingFiles *= 1024;
            operatingSystem.TotalVirtualMemorySize *= 1024;
            operatingSystem.TotalVisibleMemorySize *= 1024;

            sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSection\">{0}</h2>", UIResources.gbOS));
            // Reflection reads the adjusted copy, so every row shows the byte values and not the
            // original kilobytes.
            PropertyInfo[] property = operatingSystem.GetType().GetProperties();
            for (int idx = 0; idx < property.Length; idx += 1)
            {
                PropertyInfo p = property[idx];
                string detailsTitle = GetPopertyFriendlyName(p);
                string detailsValue = GetPropertyValue(p, operatingSystem);
                if (p.Name == "Name")
                    continue;
                if (!string.IsNullOrWhiteSpace(detailsValue))
                {
                    sbHtml.Append(WriteHtmlMemberFormatImpl(p.Name, detailsTitle, detailsValue, false, false));
                }
            }
        }

        /// <summary>
        /// Writes flat rows for the computer system object and then one time zone row; it writes no
        /// heading, because the enclosing section supplies one.
        /// </summary>
        private static void WriteComputerSystemHtml(InventorySystemInformation systemInformation, StringBuilder sbHtml)
        {
            if (systemInformation.System == null)
                return;

            PropertyInfo[] property = systemInformation.System.GetType().GetProperties();
            for (int index = 0; index < property.Length; index += 1)
            {
                PropertyInfo p = property[index];
                string detailsTitle = GetPopertyFriendlyName(p);
                string detailsValue = GetPropertyValue(p, systemInformation.System);
                if ((!string.IsNullOrWhiteSpace(detailsTitle)) && (!string.IsNullOrWhiteSpace(detailsValue)))
                {
                    sbHtml.Append(WriteHtmlMemberFormatImpl(p.Name, detailsTitle, detailsValue, false, false));
                }
            }

            // The time zone row is added only when a non-blank description exists, and it appears
            // after all the computer system rows.
            if (systemInformation.TimeZone != null && !string.IsNullOrWhiteSpace(systemInformation.TimeZone.Description))
            {
                string detailsTitleTimeZone = UIResources.lblTimeZone;
                string detailsValueTimeZone = systemInformation.TimeZone.Description;
                if ((!string.IsNullOrWhiteSpace(detailsTitleTimeZone)) && (!string.IsNullOrWhiteSpace(detailsValueTimeZone)))
                {
                    // The resource text serves as both the class suffix and the visible label, so
                    // the row's class depends on the current UI language.
                    sbHtml.Append(WriteHtmlMemberFormatImpl(UIResources.lblTimeZone, detailsTitleTimeZone, detailsValueTimeZone, false, false));
                }
            }
        }

        /// <summary>
        /// Generic writer for arrays of inventory objects. Each element's titlePropertyName value
        /// becomes its heading, and every other non-blank property becomes a row. The element type
        /// must have a public property with that name: otherwise GetProperty returns null and the
        /// lookup throws.
        /// </summary>
        private static void WriteHtmlSubFieldWithProperties(object[] devices, StringBuilder sbHtml, string title, string titlePropertyName, string cssClass, string cssIdTitle, SymbolStyle showSymbol = SymbolStyle.None)
        {
            string resourceTitle;

            // A null or empty array writes nothing at all, not even the heading, so sections with
            // no data vanish from the report.
            if ((devices == null) || (!Enumerable.Any(devices)))
                return;

            // The class list repeats cssClass and then joins it with cssIdTitle, e.g.
            // "exportHtmlSubSection exportHtmlSubSectionexportHtmlSubSectionHeader" for the values
            // used by the caller.
            sbHtml.AppendFormat(String.Format(@"<div class=""{0} {0}{1}"">", cssClass, cssIdTitle));
            sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSubSectionHeader\">{0}</h2>", title));
            // In None mode one body div wraps all the items; in Bullet mode items are not wrapped
            // and each gets its own bullet and rule instead.
            if (!showSymbol.Equals(SymbolStyle.Bullet))
            {
                sbHtml.AppendLine(@"<div class=""exportHtmlSection-Body"">");
            }
            for (int idx = 0; idx < devices.Length; idx += 1)
            {
                PropertyInfo[] property;
                object instance = devices[idx];

                // The heading value is HTML-encoded below; a null property value gives a null
                // title, which formats as an empty heading.
                resourceTitle = instance.GetType().GetProperty(titlePropertyName).GetValue(instance)?.ToString();
                if (showSymbol.Equals(SymbolStyle.Bullet))
                {
                    sbHtml.AppendLine("<h4 style='display: inline;'>&#8226;</h4>");
                }
                sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSection\">{0}</h2>", WebUtility.HtmlEncode(resourceTitle)));
                property = instance.GetType().GetProperties();
                for (int index = 0; index < property.Length; index += 1)
                {
                    PropertyInfo p = property[index];
                    // The title property is not repeated as a row because it already appears in
                    // the heading.
                    if (p.Name == titlePropertyName)
                        continue;
                    // The raw value is tested first, so a property whose raw value is null or
                    // blank is skipped before any InventoryAttribute formatting is applied.
                    if (!string.IsNullOrWhiteSpace(GetPropertyString(p, instance)))
                    {
                        string detailsTitle = GetPopertyFriendlyName(p);
                        string detailsValue = GetPropertyValue(p, instance);
                        if ((!string.IsNullOrWhiteSpace(detailsTitle)) && (!string.IsNullOrWhiteSpace(detailsValue)))
                        {
                            sbHtml.Append(WriteHtmlMemberFormatImpl(p.Name, detailsTitle, detailsValue, false, false));
                        }
                    }
                }
                // Bullet mode puts a rule after every item, which separates list entries visually.
                if (showSymbol.Equals(SymbolStyle.Bullet))
                {
                    sbHtml.AppendLine("<hr align=\"left\" class=\"exportHtmlHr\"/>");
                }
            }
            // In None mode there is a single rule after the last item.
            if (!showSymbol.Equals(SymbolStyle.Bullet))
            {
                sbHtml.AppendLine("<hr align=\"left\" class=\"exportHtmlHr\"/>");
            }
            sbHtml.AppendLine("				</div>");
            sbHtml.AppendLine("				</div>");
        }

        /// <summary>
        /// Builds one column cell from a fixed template. {0} is an unencoded class suffix, {1} the
        /// encoded main text and {6} an optional encoded details block. All callers in this class
        /// pass false for comma and isItem2, so slots {2} to {5} stay empty.
        /// </summary>
        private static string WriteHtmlColumnFormatImpl
            (
                string propertyName,
                string details,
                string subDetails = null,
                bool comma = false,
                bool isItem2 = false
            )
        {
            // Holes {2} to {5} hold the optional comma and parenthesis decorations; a caller
            // setting comma=true would get ", text" and "(", and isItem2=true would add ")<br />"
            // and ",".
            string template = @"
								<div class=""exportHtmlSubSection-Item exportHtmlSubSection-Item__{0} exportHtmlSubSection-Item__{0}item"">
									<div class=""exportHtmlSubSection-ItemType"">
										{1}
									</div>
									<div class=""exportHtmlSubSection-ItemCommaOpen"">
										{2}
									</div>
									<div class=""exportHtmlSubSection-ItemOpenParenthesis"">
										{3}
									</div>
									<div class=""exportHtmlSubSection-ItemCloseParenthesis"">
										{4}
									</div>
									<div class=""exportHtmlSubSection-ItemCommaClose"">
										{5}
									</div>
									{6}
								</div>
			";
            string encodedDetails = WebUtility.HtmlEncode(details);
            // Example: ("Version", "1.2", null) yields the class suffix "Version", the text "1.2"
            // and no details div, because subDetails is empty.
            return String.Format
            (
                template,
                propertyName,
                encodedDetails,
                (comma) ? String.Format(", {0}", encodedDetails) : string.Empty,
                (comma) ? "(" : string.Empty,
                (isItem2) ? ")<br />" : string.Empty,
                (isItem2) ? "," : string.Empty,
                (!string.IsNullOrEmpty(subDetails)) ? String.Format(@"<div class=""exportHtmlSubSection-ItemDetails"">{0}</div>", WebUtility.HtmlEncode(subDetails)) : string.Empty
            );
        }

        /// <summary>
        /// Builds one label and value row. The class suffix and the label are inserted as given,
        /// and only the value is HTML-encoded. A call with exactly three string arguments binds to
        /// the table overload below instead, because C# prefers the candidate that needs no default
        /// parameters.
        /// </summary>
        private static string WriteHtmlMemberFormatImpl
        (
            string propertyName,
            string ptype,
            string details,
            bool comma = false,
            bool isItem2 = false
        )
        {

            const string template = @"
								<div class=""exportHtmlSubSection-Item exportHtmlSubSection-Item__{0} exportHtmlSubSection-Item__{0}item"">
									<div class=""exportHtmlSubSection-ItemType"">
										{1}
									</div>
									<div class=""exportHtmlSubSection-ItemValue"">
										{2}
									</div>
									<div class=""exportHtmlSubSection-ItemCommaOpen"">
										{3}
									</div>
									<div class=""exportHtmlSubSection-ItemOpenParenthesis"">
										{4}
									</div>
									<div class=""exportHtmlSubSection-ItemCloseParenthesis"">
										{5}
									</div>
									<div class=""exportHtmlSubSection-ItemCommaClose"">
										{6}
									</div>
								</div>
			";
            string encodedDetails = WebUtility.HtmlEncode(details);
            return String.Format
            (
                template,
                propertyName,
                ptype,
                encodedDetails,
                (comma) ? String.Format(", {0}", encodedDetails) : string.Empty,
                (comma) ? "(" : string.Empty,
                (isItem2) ? ")<br />" : string.Empty,
                (isItem2) ? "," : string.Empty
            );
        }

        /// <summary>
        /// Table-based row used for the hotfix caption. It renders "label:" followed by the encoded
        /// value in a span, and the label itself is not encoded.
        /// </summary>
        private static string WriteHtmlMemberFormatImpl(string sectionName, string td1, string td2)
        {
            // {0} only completes the class name "exportHtmlSubSection-Item__{0}item", so "Caption"
            // gives "exportHtmlSubSection-Item__Captionitem".
            string template = @"<table class=""exportHtmlSubSection-Item exportHtmlSubSection-Item__{0}item"">
							<tbody>
								<tr>
									<td  align=""left"">
										{1}:<span class=""value"">{2}</span>
									</td>
								</tr>
							</tbody>
						</table>";
            return String.Format(template,
                sectionName,
                td1,
                WebUtility.HtmlEncode(td2));
        }

        /// <summary>
        /// Returns the localized label stored under "lbl" plus the property name, or the bare
        /// property name when the resource is missing or blank.
        /// </summary>
        private static string GetPopertyFriendlyName(PropertyInfo pi, bool friendlyTitle = false)
        {
            // The key is the same whatever friendlyTitle is: a property named Manufacturer always
            // looks up "lblManufacturer".
            string propertyName = UIResources.ResourceManager.GetString((friendlyTitle) ? "lbl" + pi.Name : "lbl" + pi.Name);
            if (!string.IsNullOrWhiteSpace(propertyName))
                return propertyName;
            else
                return pi.Name;
        }

        /// <summary>
        /// Returns the stored value for a present key, which may itself be null, and an empty
        /// string for an absent key. The collection must not be null.
        /// </summary>
        private static object GetObjectValue(string propertyName, Dictionary<string, object> collection)
        {
            string stringNull = String.Empty;

            // The check against ContainsKey is followed by TryGetValue, which reports the same
            // presence, so the inner branch runs whenever the key exists.
            if (collection.ContainsKey(propertyName))
            {
                var nullableCollectionResult = collection.TryGetValue(propertyName, out object InventoryCollectionResult);
                if (nullableCollectionResult)
                {
                    return InventoryCollectionResult;
                }
            }
            return stringNull;
        }

        /// <summary>
        /// Writes keyboards, pointing devices and other devices under one Devices section. Each
        /// sub-block is controlled only by a null check, so an empty array still produces its
        /// heading.
        /// </summary>
        private static void WriteUsbDevices(InventorySystemInformation systemInformation, StringBuilder sbHtml)
        {
            if (systemInformation.Devices is null)
                return;

            sbHtml.AppendFormat(@"<div class=""exportHtmlSection exportHtmlSection-UsbDevices"">");
            sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSubSectionHeader\">{0}</h2>", UIResources.lblDevice));
            sbHtml.AppendLine(@"<div class=""exportHtmlSection-Body"">");

            // Keyboard and pointing device rows skip Name and any blank value, in the same way as
            // the motherboard writer.
            if (systemInformation.Devices.Keyboards != null)
            {
                sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSection\">{0}</h2>", UIResources.gbKeyboard));
                RemoteDevice.RemoteKeyboard[] keyboards = systemInformation.Devices.Keyboards;
                for (int idx = 0; idx < keyboards.Length; idx += 1)
                {
                    PropertyInfo[] property = keyboards[idx].GetType().GetProperties();
                    for (int index = 0; index < property.Length; index += 1)
                    {
                        PropertyInfo p = property[index];
                        string detailsTitle = GetPopertyFriendlyName(p);
                        string detailsValue = GetPropertyValue(p, keyboards[idx]);
                        if (p.Name == "Name")
                            continue;
                        if ((!string.IsNullOrWhiteSpace(detailsTitle)) && (!string.IsNullOrWhiteSpace(detailsValue)))
                        {
                            sbHtml.Append(WriteHtmlMemberFormatImpl(p.Name, detailsTitle, detailsValue, false, false));
                        }
                    }
                }
            }

            if (systemInformation.Devices.PointingDevices != null)
            {
                sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSection\">{0}</h2>", UIResources.gbPointingDevice));
                RemoteDevice.RemotePointingDevice[] pointingDevices = systemInformation.Devices.PointingDevices;
                for (int idx = 0; idx < pointingDevices.Length; idx += 1)
                {
                    PropertyInfo[] property = pointingDevices[idx].GetType().GetProperties();
                    for (int index = 0; index < property.Length; index += 1)
                    {
                        PropertyInfo p = property[index];
                        string detailsTitle = GetPopertyFriendlyName(p);
                        string detailsValue = GetPropertyValue(p, pointingDevices[idx]);
                        if (p.Name == "Name")
                            continue;
                        if ((!string.IsNullOrWhiteSpace(detailsTitle)) && (!string.IsNullOrWhiteSpace(detailsValue)))
                        {
                            sbHtml.Append(WriteHtmlMemberFormatImpl(p.Name, detailsTitle, detailsValue, false, false));
                        }
                    }
                }
            }

            // Simple devices are written without the Name skip and without the blank-value filter,
            // so every public property produces a row even when its value is empty.
            if (systemInformation.Devices.SimpleDevice != null)
            {
                sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSection\">{0}</h2>", UIResources.gbOther));
                RemoteDevice.RemoteSimpleDevice[] simpleDevices = systemInformation.Devices.SimpleDevice;
                for (int idx = 0; idx < simpleDevices.Length; idx += 1)
                {
                    PropertyInfo[] property = simpleDevices[idx].GetType().GetProperties();
                    for (int index = 0; index < property.Length; index += 1)
                    {
                        PropertyInfo p = property[index];
                        string detailsTitle = GetPopertyFriendlyName(p);
                        string detailsValue = GetPropertyValue(p, simpleDevices[idx]);
                        // A hidden or null value goes through HtmlEncode and String.Format and
                        // ends up as an empty value cell.
                        sbHtml.Append(WriteHtmlMemberFormatImpl(p.Name, detailsTitle, detailsValue, false, false));
                    }
                }
            }
            sbHtml.AppendLine("<hr align=\"left\" class=\"exportHtmlHr\"/>"); ;
            sbHtml.AppendLine("				</div>");
            sbHtml.AppendLine("				</div>");
        }

        /// <summary>
        /// Each printer gets a bullet, its encoded name as the heading, and a row for each other
        /// non-blank property. No body div is opened around the items.
        /// </summary>
        private static void WritePrinters(InventorySystemInformation systemInformation, StringBuilder sbHtml)
        {
            // Repeats the caller's null test and adds an empty-array test, so an empty printer
            // list writes nothing.
            if (systemInformation.Printers == null || !Enumerable.Any(systemInformation.Printers))
                return;

            sbHtml.AppendFormat("<div class=\"exportHtmlSubSection exportHtmlSubSection-Printers\">");
            sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSubSectionHeader\">{0}</h2>", UIResources.gbPrinters));
            for (int idx = 0; idx < systemInformation.Printers.Length; idx += 1)
            {
                RemotePrinter printer = systemInformation.Printers[idx];
                // Every printer gets the bullet glyph here, which matches Bullet mode in the
                // generic writer.
                sbHtml.AppendLine("<h4 style='display: inline;'>&#8226;</h4>");
                sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSection\">{0}</h2>", WebUtility.HtmlEncode(printer.Name)));

                PropertyInfo[] property = printer.GetType().GetProperties();
                for (int index = 0; index < property.Length; index += 1)
                {
                    var p = property[index];
                    if (p.Name == "Name")
                        continue;
                    if (string.IsNullOrWhiteSpace(GetPropertyString(p, printer)))
                        continue;
                    string detailsTitle = GetPopertyFriendlyName(p);
                    string detailsValue = GetPropertyValue(p, printer);
                    if ((!string.IsNullOrWhiteSpace(detailsTitle)) && (!string.IsNullOrWhiteSpace(detailsValue)))
                    {
                        sbHtml.Append(WriteHtmlMemberFormatImpl(p.Name, detailsTitle, detailsValue, false, false));
                    }
                }
            }
            sbHtml.AppendLine("<hr align=\"left\" class=\"exportHtmlHr\"/>"); ;
            sbHtml.AppendLine("				</div>");
            sbHtml.AppendLine("				</div>");
        }

        /// <summary>
        /// Lays out installed programs as rows of column cells under a header table. The optional
        /// fields of each program are joined into one details string.
        /// </summary>
        private static void WriteProduct(InventorySystemInformation systemInformation, StringBuilder sbHtml)
        {
            if (systemInformation.Products == null || !Enumerable.Any(systemInformation.Products))
                return;

            sbHtml.AppendFormat("<div class=\"exportHtmlSection exportHtmlSection-Products\">");
            sbHtml.AppendLine(@"<div class=""exportHtmlSection-Body"">");
            // Removes every '&' from the resource text before it goes into the heading.
            sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSubSectionHeader\">{0}</h2>", UIResources.lblShowProducts.Replace("&", "")));
            sbHtml.AppendLine(@"<div style=""clear: both;""></div>");
            // The header table is built once. Each product row is then written as separate column
            // divs whose class suffixes (Vendor, Name, Version, InstallDate) let the CSS align
            // them under these headings.
            sbHtml.AppendLine(String.Format("<table class=\"userResultHeader\"><thead><tr><th id=\"visible\" width=\"16px\"></th><th width=\"16px\"></th><th></th><th width=\"350px\">{0}</th><th width=\"350px\">{1}</th><th width=\"150px\" id=\"samAccountName\">{2}</th><th width=\"150px\">{3}</th></tr></thead></table>", UIResources.lblVendor, UIResources.lblName, UIResources.lblVersion, UIResources.lblInstallDate));
            sbHtml.AppendLine(@"<div style=""clear: both;""></div>");

            for (int idx = 0; idx < systemInformation.Products.Length; idx += 1)
            {
                RemoteProgram product = systemInformation.Products[idx];

                // Nine optional fields are appended in a fixed order, and ConcatWithSpace leaves
                // out the ones that are empty.
                string productDetails = String.Empty;
                productDetails = ConcatWithSpace(productDetails, UIResources.lblHelpLink, product.HelpLink);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblHelpTelephone, product.HelpTelephone);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblInstallLocation, product.InstallLocation);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblLocalPackage, product.LocalPackage);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblRegistrationCompany, product.RegCompany);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblRegistrationOwner, product.RegOwner);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblSKUNumber, product.SKUNumber);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblInformationAbout, product.URLInfoAbout);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblUpdateInformation, product.URLUpdateInfo);

                // The same details text is attached to both the Vendor and the Name cells, and the
                // Version and date cells get none.
                sbHtml.Append(WriteHtmlColumnFormatImpl("Vendor", product.Vendor, productDetails, false, false));
                sbHtml.Append(WriteHtmlColumnFormatImpl("Name", product.Name, productDetails, false, false));
                sbHtml.Append(WriteHtmlColumnFormatImpl("Version", product.Version, null, false, false));
                // DateTime.MinValue marks an unknown install date, so the date cell is left out
                // entirely rather than showing that value.
                if (product.InstallDate != DateTime.MinValue)
                {
                    sbHtml.Append(WriteHtmlColumnFormatImpl("InstallDate", FormatManager.FormatDate(product.InstallDate, false), null, false, false));
                }
                sbHtml.AppendLine("<br />");
            }
            sbHtml.AppendLine("<hr align=\"left\" class=\"exportHtmlHr\"/>"); ;
            sbHtml.AppendLine("				</div>");
            sbHtml.AppendLine("				</div>");
        }

        /// <summary>
        /// Lists hotfixes as rows under a header table. The install date comes from InstallDate,
        /// then from the InstalledOn text, and is otherwise left empty.
        /// </summary>
        private static void WriteQuickFixEngineering(InventorySystemInformation systemInformation, StringBuilder sbHtml)
        {
            if (systemInformation.QuickFixEngineerings == null)
                return;

            sbHtml.AppendFormat("<div class=\"exportHtmlSection exportHtmlSection-QuickFixEngineering\">");
            sbHtml.AppendLine(String.Format("<h2 class=\"exportHtmlSubSectionHeader\">{0}</h2>", UIResources.lblShowWindowsHotFixes.Replace("&", "")));
            sbHtml.AppendLine(@"<div class=""exportHtmlSection-Body"">");
            sbHtml.AppendLine(@"<div style=""clear: both;""></div>");
            sbHtml.AppendLine(String.Format("<table class=\"userResultHeader\"><thead><tr><th id=\"visible\" width=\"16px\"></th><th width=\"16px\"></th><th></th><th width=\"350px\">{0}</th><th width=\"350px\">{1}</th><th width=\"150px\" id=\"samAccountName\">{2}</th><th width=\"150px\">{3}</th></tr></thead></table>", UIResources.lblWindowsHotfixs, UIResources.lblDescription, UIResources.lblInstallDate, UIResources.lblDetails));
            sbHtml.AppendLine(@"<div style=""clear: both;""></div>");

            for (int idx = 0; idx < systemInformation.QuickFixEngineerings.Length; idx += 1)
            {
                RemoteQuickFixEngineering quickFixEngineering = systemInformation.QuickFixEngineerings[idx];

                // Preference order: the parsed InstallDate if it is not MinValue, then the raw
                // InstalledOn string, then an empty cell.
                string datetimeFormated = string.Empty;
                if (quickFixEngineering.InstallDate != DateTime.MinValue)
                {
                    datetimeFormated = FormatManager.FormatDate(quickFixEngineering.InstallDate, false);
                }
                else if (!string.IsNullOrEmpty(quickFixEngineering.InstalledOn))
                {
                    datetimeFormated = quickFixEngineering.InstalledOn;
                }

                // store information but if is empty we don't add a comma
                string productDetails = string.Empty;
                productDetails = ConcatWithSpace(productDetails, UIResources.lblFixComments, quickFixEngineering.FixComments);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblFixStatus, quickFixEngineering.FixStatus);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblName, quickFixEngineering.Name);
                productDetails = ConcatWithSpace(productDetails, UIResources.lblServicePackInEffect, quickFixEngineering.ServicePackInEffect);

                sbHtml.AppendLine(@"<div style=""clear: both;""></div>");
                // All three column cells are written for every hotfix even when their text is
                // empty, so the rows keep the same structure.
                sbHtml.Append(WriteHtmlColumnFormatImpl("HotFixID", quickFixEngineering.HotFixID, productDetails, false, false));
                sbHtml.Append(WriteHtmlColumnFormatImpl("Description", quickFixEngineering.Description, null, false, false));
                sbHtml.Append(WriteHtmlColumnFormatImpl("InstallDate", datetimeFormated, null, false, false));
                // With three arguments this call binds to the table overload, so the caption
                // appears as a "label: value" table after the columns.
                sbHtml.Append(WriteHtmlMemberFormatImpl("Caption", UIResources.lblWMIHelperGetRemoteSystemInformationHtmlDetails, quickFixEngineering.Caption));
                sbHtml.AppendLine("<br />");
            }
        }

        /// <summary>
        /// Formats one property value for display and applies InventoryAttribute options in a fixed
        /// precedence: Hide, then Sufix, then EnumType, then the byte format. Only the first option
        /// that applies takes effect, and null means "do not show".
        /// </summary>
        private static string GetPropertyValue(PropertyInfo pi, object instance)
        {
            if (pi == null)
                return string.Empty;

            // Without the attribute the value is the raw ToString text, and null becomes an empty
            // string.
            InventoryAttribute ia = (InventoryAttribute)System.Attribute.GetCustomAttribute(pi, typeof(InventoryAttribute));
            if (ia == null)
            {
                return GetPropertyString(pi, instance);
            }

            // Returning null makes callers that test for blank values drop the row.
            if (ia.Hide)
                return null;

            // The suffix is appended to the raw text, e.g. a value of 2400 with suffix "X" gives
            // "2400X", and a null value gives the suffix alone.
            if (!string.IsNullOrWhiteSpace(ia.Sufix))
            {
                object value = pi.GetValue(instance);
                return String.Format("{0}{1}", value?.ToString(), ia.Sufix);
            }

            // Maps a stored number to an enum member name. A boxed int is used as it is; any other
            // value must parse as an int, and a value that does not parse is shown as raw text.
            if (ia.EnumType != null)
            {
                int? i = (pi.GetValue(instance) as int?);
                if (!i.HasValue)
                {
                    // For a value such as "3", TryParse yields 3 and the lookup proceeds. For
                    // "abc" the original text "abc" is returned unchanged.
                    if (!int.TryParse(pi.GetValue(instance)?.ToString(), out int parsedValue))
                        return pi.GetValue(instance)?.ToString();
                    i = parsedValue;
                }
                // Enum.GetName returns null when no member has that numeric value, so unmapped
                // numbers produce no row.
                return Enum.GetName(ia.EnumType, i.Value);
            }

            // The value is converted to long before formatting, so it must be numeric or
            // convertible; a null value cannot be converted to long and throws. Leading '~'
            // characters are trimmed from the formatted text.
            if (ia.Format == InventoryAttributeFormat.BytesToKBytesHumanReadable)
            {
                return FileUtils.GetDisplayFileSize((long)Convert.ChangeType(pi.GetValue(instance), typeof(long))).TrimStart('~');
            }

            return pi.GetValue(instance)?.ToString();
        }

        /// <summary>
        /// Raw text of a property value for the given instance, with null mapped to an empty string
        /// so that callers can use IsNullOrWhiteSpace directly.
        /// </summary>
        private static string GetPropertyString(PropertyInfo p, object value)
        {
            object propertyValue = p.GetValue(value);

            if (propertyValue == null)
                return string.Empty;
            else
                return propertyValue.ToString();
        }

        public enum InventoryCardType
        {
            sppci_ethernet,
            spdisplays_gpu
        }

        /// <summary>
        /// Controls WriteHtmlSubFieldWithProperties. None wraps all items in one body div with a
        /// single closing rule; Bullet puts a bullet before each item and a rule after it.
        /// </summary>
        private enum SymbolStyle { None, Bullet };

        #endregion
    }
}
