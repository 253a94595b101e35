/*
 * Builds one self-contained HTML page that lists connections and their details, with secret values
 * shown plainly, masked or encrypted according to the export parameters. Export writes every
 * connection into a body buffer first, then assembles the head (title, stylesheet, scripts, theme
 * CSS and an optional password prompt script) and wraps the body. Each top-level connection is
 * dispatched by its ConnectionType to a writer. The writer emits a state badge and header, a
 * details block, the type descriptor's own HTML and a dates block, then repeats these for the
 * connection's direct children only. The row helpers build Bootstrap-style rows from label, value,
 * icon and action fragments that callers compose and encode themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.Graphics;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class HtmlExportManager
    {
        #region Methods

        /// <summary>
        /// Returns the full page as one string. The body is rendered before any head markup so the
        /// head can be built afterwards.
        /// </summary>
        public static string Export(List<Connection> connections, string title, HtmlExportParameters parameters)
        {
            // A null argument is replaced by a default instance, so the writers below can read
            // Mode, Password and the flags without checking for null.
            if (parameters is null)
            {
                parameters = new HtmlExportParameters();
            }

            StringBuilder output = new StringBuilder();
            StringBuilder body = new StringBuilder();

            // Shared by all connections in this export. Each distinct type descriptor met while
            // writing is recorded once in these two lists.
            List<ConnectionTypeDescriptor> writtenMetaConnectionTypes = new List<ConnectionTypeDescriptor>();
            List<DataEntryConnectionTypeDescriptor> writtenDataEntryConnectionTypes = new List<DataEntryConnectionTypeDescriptor>();

            WriteConnections(connections, writtenMetaConnectionTypes, writtenDataEntryConnectionTypes, body, parameters);

            output.AppendLine("<!DOCTYPE html>");

            output.AppendLine("<html lang=\"en\">");

            output.AppendLine("<head>");

            // The title is HTML-encoded so markup characters render as text; a null title yields
            // an empty title element. AppendFormat adds no line break, so the meta tag follows on
            // the same line.
            output.AppendFormat("<title>{0}</title>", HtmlUtils.HtmlEncode(title ?? string.Empty));

            // Links the Bootstrap stylesheet, jQuery and the gibberish-aes script from public
            // CDNs. The page relies on that script to read values produced by
            // EncryptionUtils.GibberishAesEncrypt.
            output.AppendLine(
@"<meta charset=""utf-8"">
<link rel=""stylesheet"" type=""text/css"" href=""https://stackpath.bootstrapcdn.com/bootstrap/4.3.1/css/bootstrap.min.css"" integrity=""sha384-ggOyR0iXCbMQv3Xipma34MD+dH/1fQ784/j6cY/iJTQUOhcWr7x9JvoRxT2MZw1T"" crossorigin=""anonymous"">
<script src=""https://code.jquery.com/jquery-3.5.1.min.js"" integrity=""sha256-9/aliU8dGd2tb6OSsuzixeV4y/faTqgFtohetphbbj0="" crossorigin=""anonymous""></script>
<script src=""https://cdn.jsdelivr.net/npm/gibberish-aes@1.0.0/dist/gibberish-aes.min.js""></script>");

            string css;
            // Maps the appearance setting to a theme file name. Any value other than Dark or
            // Light, including undefined enum values, falls back to the classic theme.
            switch (parameters.Appearance)
            {
                case HtmlExportAppearance.Classic:
                    css = "classic.css";
                    break;
                case HtmlExportAppearance.Dark:
                    css = "dark.css";
                    break;
                case HtmlExportAppearance.Light:
                    css = "light.css";
                    break;
                default:
                    css = "classic.css";
                    break;
            }

            // The theme CSS text is looked up by file name and a fixed identifier, then appended
            // raw into the head.
            output.Append(ReportDescriptor.GetCssText(css, new Guid("eaadbbcd-593d-4d0d-a365-7eabff964020")));

            output.AppendLine();

            StringBuilder partialKeyPrompt = new StringBuilder();

            // The decryption prompt script is included only when an export password is set; with
            // no password the page carries no prompt.
            if (!string.IsNullOrEmpty(parameters.Password.FromSecureString()))
            {
                // Each {Token} placeholder in the script template is replaced with a localized UI
                // string. StringBuilder.Replace changes every occurrence and does nothing when a
                // token is absent.
                partialKeyPrompt.Append(ManifestManager.GetText("decrypt_prompt.js"));

                partialKeyPrompt.Replace("{KeyLength}",
                    Properties.UIResources.lblInvalidKeySizeSpecified);

                partialKeyPrompt.Replace("{OptionalIncorrectPassphrase}",
                    Properties.UIResources.lblInvalidPassword);

                partialKeyPrompt.Replace("{PromptOk}",
                    Properties.UIResources.butOk);

                partialKeyPrompt.Replace("{PromptErrorCiphermaybe}",
                    Properties.UIResources.lblDecryptionErrorMaybeBadCipher);

                partialKeyPrompt.Replace("{PromptErrorInvalidpassphraseCiphererror}",
                    Properties.UIResources.lblDecryptionErrorMaybeBadKey);

                partialKeyPrompt.Replace("{PromptPassphrase}",
                    Properties.UIResources.lblPleaseEnterThePassword);

                partialKeyPrompt.Replace("{PromptCancel}",
                    Properties.UIResources.butCancel);

                partialKeyPrompt.Replace("{PromptTitle}",
                    Properties.UIResources.lblEnterPassword);

                partialKeyPrompt.Replace("{PromptBadkey}",
                    Properties.UIResources.lblBadKey);

                output.Append(partialKeyPrompt);
            }

            // Closes the head after the optional prompt script, so the script is part of the head.
            output.AppendLine(
@"</head>
<body>");

            // The body already holds the container markup written by WriteConnections.
            output.Append(body);

            output.AppendLine(
@"</body>
</html>");

            return output.ToString();
        }

        /// <summary>
        /// Label and value are concatenated inside the col-4 column, while icon and action sit
        /// beside it as sibling columns in the same row. Nothing is encoded here; each argument is
        /// appended verbatim, and a null icon or action appends nothing.
        /// </summary>
        public static string GetRow(string label, string value, string icon = "", string action = "")
        {
            StringBuilder section = new StringBuilder();

            section.AppendLine("<div class=\"row\">");

            section.Append(icon);

            section.AppendLine("<div class=\"col-4\">");

            section.Append(label);

            section.Append(value);

            section.AppendLine("</div>");

            section.Append(action);

            section.AppendLine("</div>");

            return section.ToString();
        }

        /// <summary>
        /// Tries the built-in SVG first and then a custom SVG under the same name and palette. If
        /// neither yields visible markup it returns an empty string, and GetRow then emits no icon
        /// column.
        /// </summary>
        public static string GetRowIcon(string svgName, ImagePaletteType palette)
        {
            string svgRaw = ImageResources.GetSvgRaw(svgName, palette);

            if (string.IsNullOrEmpty(svgRaw))
            {
                svgRaw = ImageResources.GetCustomSvgRaw(svgName, palette);
            }

            if (string.IsNullOrWhiteSpace(svgRaw))
            {
                return string.Empty;
            }

            return string.Format(" <div class=\"col-1 my-auto\">{0}</div> ", svgRaw);
        }

        /// <summary>
        /// The label is inserted unencoded with a colon appended; for example "Host" with class "x"
        /// gives &lt;strong class="x"&gt;Host:&lt;/strong&gt;.
        /// </summary>
        public static string GetRowLabel(string label, string className)
        {
            return string.Format("<strong class=\"{0}\">{1}:</strong>", className, label);
        }

        /// <summary>
        /// When htmlEncode is true, the value is first passed through TrimIllegalPathChars unless
        /// preserveLineBreaks is set, and is then encoded. When htmlEncode is false the value is
        /// inserted as-is, which callers use for prebuilt markup such as links. preserveLineBreaks
        /// adds the reset-format class before className; for example "abc" with class "c" and
        /// default flags gives &lt;em class=" c"&gt;abc&lt;/em&gt;.
        /// </summary>
        public static string GetRowValue(string value, string className, bool htmlEncode = true, bool preserveLineBreaks = false)
        {
            return string.Format("<em class=\"{1} {2}\">{0}</em>", 
                htmlEncode ? HtmlUtils.HtmlEncode(preserveLineBreaks ? value : value.TrimIllegalPathChars()) : value, 
                preserveLineBreaks ? "reset-format" : string.Empty,
                className);
        }

        /// <summary>
        /// Wraps an action fragment in a flexible Bootstrap column so it takes the space left
        /// beside the col-4 label column.
        /// </summary>
        public static string GetRowAction(string action)
        {
            StringBuilder section = new StringBuilder();

            section.AppendLine("<div class=\"col\">");

            section.Append(action);

            section.AppendLine("</div>");

            return section.ToString();
        }

        /// <summary>
        /// The href is encoded into the attribute. The svg argument is inserted raw, and callers
        /// pass either SVG markup or plain text such as "Call".
        /// </summary>
        public static string GetRowActionButtonHref(string href, string svg)
        {
            StringBuilder section = new StringBuilder();

            section.AppendFormat("<div class=\"btn-group\" role=\"group\"><a class=\"btn btn-link\" href=\"{0}\"><div>{1}</div></a></div>", HtmlUtils.HtmlEncode(href), svg);

            return section.ToString();
        }

        /// <summary>
        /// The action text goes into data-clipboard-text unencoded. WriteRowPassword passes a
        /// TogglePassword call string here.
        /// </summary>
        public static string GetRowActionButton(string action, string svg)
        {
            StringBuilder section = new StringBuilder();

            section.AppendFormat("<div class=\"btn-group\" role=\"group\"><button class=\"btn btn-link\" data-clipboard-text=\"{0}\" type=\"button\">{1}</button></div>", action, svg);

            return section.ToString();
        }

        /// <summary>
        /// The link text defaults to the href. Both are encoded, so callers pass raw strings.
        /// </summary>
        public static string GetRowValueHref(string href, string text = null)
        {
            return string.Format("<a href=\"{0}\">{1}</a>", HtmlUtils.HtmlEncode(href), HtmlUtils.HtmlEncode(text ?? href));
        }

        /// <summary>
        /// The ######## placeholder is what shows until page script replaces it. The id ties the
        /// block to its Show button, and the ciphertext is inserted unencoded.
        /// </summary>
        public static string GetRowValuePassword(string data, string id)
        {
            return string.Format("<code class=\"encrypted-block\" data-crypt-id=\"{0}\" data-crypt=\"{1}\">########</code>", id, data);
        }

        /// <summary>
        /// The format pattern comes from FormatManager, so the output follows the application's
        /// short or long date setting.
        /// </summary>
        public static string GetRowValueDate(DateTime dateTime, bool longDateFormat = false)
        {
            return dateTime.ToString(FormatManager.GetDateFormat(longDateFormat));
        }

        public static string GetProtectedBlock(string data, HtmlExportParameters parameters, bool htmlEncode = true)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            if (parameters is null)
            {
                return string.Empty;
            }

            if (parameters.Password.IsNullOrEmpty() && parameters.AllowUnencryptedPassword)
            {
                return htmlEncode ? HtmlUtils.HtmlEncode(data) : data;
            }

            if (parameters.Mode == HtmlExportMode.NoSecrets)
            {
                return "*****";
            }

            // Encoding happens before encryption, so the decrypted text is already HTML-safe. A
            // fresh GUID is generated on every call, which gives each block a distinct
            // data-crypt-id.
            return string.Format("<code class=\"encrypted-block\" data-crypt-id=\"{0}\" data-crypt=\"{1}\">########</code>", Guid.NewGuid().ToString(), EncryptionUtils.GibberishAesEncrypt(htmlEncode ? HtmlUtils.HtmlEncode(data) : data, parameters.Password.FromSecureString()));
        }

        /// <summary>
        /// A null date yields an empty string; otherwise it uses the short date format.
        /// </summary>
        public static string ToDateString(DateTime? dateTime)
        {
            if (dateTime != null)
            {
                return dateTime.GetValueOrDefault().ToString(FormatManager.GetDateFormat(false));
            }

            return string.Empty;
        }

        /// <summary>
        /// Does nothing for a null or empty section, so no empty wrapper div is written. Otherwise
        /// the section is placed between the start and end tags written into div.
        /// </summary>
        public static void WriteItemContent(StringBuilder section, string htmlStyleName, StringBuilder div)
        {
            if (section == null || string.IsNullOrEmpty(section.ToString()))
            {
                return;
            }

            WriteItemContentStart(htmlStyleName, div);

            div.Append(section);

            WriteItemContentEnd(div);
        }

        /// <summary>
        /// A null builder is ignored, matching WriteItemContentStart, so a start and end pair is
        /// always skipped together.
        /// </summary>
        public static void WriteItemContentEnd(StringBuilder div)
        {
            if (div != null)
            {
                div.Append("</div>");
            }
        }

        /// <summary>
        /// The style name is used for both the class and the role attribute.
        /// </summary>
        public static void WriteItemContentStart(string htmlStyleName, StringBuilder div)
        {
            if (div != null)
            {
                div.AppendFormat("<div class=\"{0}\" role=\"{0}\">", htmlStyleName);
            }
        }

        /// <summary>
        /// An empty or null value writes nothing, so absent fields leave no blank rows.
        /// </summary>
        public static void WriteRow(string className, string label, string value, StringBuilder body, bool htmlEncode = true, bool preserveLineBreaks = false)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            body.Append(GetRow(GetRowLabel(label, className), GetRowValue(value, className, htmlEncode, preserveLineBreaks)));
        }

        /// <summary>
        /// The value cell is built with htmlEncode false because GetRowValueHref has already
        /// encoded the href. The action button always uses the OpenWeb icon, while svgName only
        /// chooses the icon column.
        /// </summary>
        public static void WriteRowHref(string className, string label, string href, StringBuilder body, string svgName = "", ImagePaletteType palette = ImagePaletteType.Unspecified)
        {
            if (string.IsNullOrEmpty(href))
            {
                return;
            }

            string svgOpen = ImageResources.GetSvgRaw(SvgNames.OpenWeb, ImagePaletteType.Link);

            body.Append(GetRow(GetRowLabel(label, className),
                GetRowValue(GetRowValueHref(href), className, false, false),
                GetRowIcon(svgName, palette),
                GetRowAction(GetRowActionButtonHref(href, svgOpen))));
        }

        /// <summary>
        /// Writes nothing for an empty value, null parameters, or when passwords are excluded from
        /// the export.
        /// </summary>
        public static void WriteRowPassword(string className, string label, string value, HtmlExportParameters parameters, StringBuilder body, bool allowRevealPassword = false, bool htmlEncode = true, bool preserveLineBreaks = false)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            if (parameters is null)
            {
                return;
            }

            if (!parameters.IncludeConnectionPassword)
            {
                return;
            }

            string content = string.Empty;
            string action = null;
            
            if (parameters.Password.IsNullOrEmpty() && parameters.AllowUnencryptedPassword)
            {
                content = GetRowValue(htmlEncode ? HtmlUtils.HtmlEncode(value) : value, className, false, preserveLineBreaks);
            }
            else if (parameters.Mode == HtmlExportMode.NoSecrets)
            {
                content = "*****";
            }
            else if (allowRevealPassword)
            {
                // A new GUID per row links this encrypted block to the TogglePassword call on its
                // Show button.
                string guid = Guid.NewGuid().ToString();

                string onClick = string.Format("TogglePassword('{0}')", guid);

                content = GetRowValue(GetRowValuePassword(EncryptionUtils.GibberishAesEncrypt(htmlEncode ? HtmlUtils.HtmlEncode(value) : value, parameters.Password.FromSecureString()), guid), className, false, preserveLineBreaks);

                // The button shows the plain text "Show". Its toggle script call is passed in the
                // data-clipboard-text attribute.
                action = GetRowAction(GetRowActionButton(onClick, "Show"));
            }

            body.Append(GetRow(GetRowLabel(label, className), content, null, action));
        }

        public static void WriteRowPhone(string className, string label, string phone, StringBuilder body)
        {
            if (string.IsNullOrEmpty(phone))
            {
                return;
            }

            // Builds a tel: URI. The phone number stays unencoded here because GetRowValueHref and
            // GetRowActionButtonHref encode the href and the text.
            string href = string.Format("tel:{0}", phone);

            body.Append(GetRow(GetRowLabel(label, className), GetRowValue(GetRowValueHref(href, phone), className, false, false), null, GetRowAction(GetRowActionButtonHref(href, "Call"))));
        }

        public static void WriteRowSkype(string className, string label, string phoneOrUsername, StringBuilder body)
        {
            if (string.IsNullOrEmpty(phoneOrUsername))
            {
                return;
            }

            string svgSkype = ImageResources.GetSvgRaw(SvgNames.Skype, ImagePaletteType.Link);

            // Builds a skype: URI with the call query, for example "alice" gives skype:alice?call.
            // The same URI serves the link and the Skype icon button.
            string href = string.Format("skype:{0}?call", phoneOrUsername);
            
            body.Append(GetRow(GetRowLabel(label, className), GetRowValue(GetRowValueHref(href, phoneOrUsername), className, false, false), null, GetRowAction(GetRowActionButtonHref(href, svgSkype))));
        }

        /// <summary>
        /// Writes nothing for a null list or when every tag is null or whitespace.
        /// </summary>
        public static void WriteRowTags(string className, string label, IEnumerable<string> ilist, StringBuilder body)
        {
            if (ilist == null)
            {
                return;
            }

            List<string> tags = ilist.ToList();

            if (tags.All(string.IsNullOrWhiteSpace))
            {
                return;
            }

            StringBuilder builder = new StringBuilder();

            // Every tag becomes a badge, including blank ones once at least one tag is non-blank.
            // A null tag becomes an empty badge; for example ["a", null] gives two spans, the
            // second empty. The tags are encoded here, so WriteRow is called with htmlEncode
            // false.
            tags.ForEach(t => builder.AppendFormat("<span class=\"badge badge-secondary\">{0}</span> ", HtmlUtils.HtmlEncode(t ?? string.Empty)));

            WriteRow(string.Format("{0}", className), label, builder.ToString(), body, false, false);
        }

        /// <summary>
        /// Writes a top-level connection of any type other than Meta and DataEntry.
        /// </summary>
        private static void WriteConnection(Connection connection, StringBuilder output, List<ConnectionTypeDescriptor> writtenMetaConnectionTypes, List<DataEntryConnectionTypeDescriptor> writtenDataEntryConnectionTypes, HtmlExportParameters parameters)
        {
            bool isMasked = parameters.Mode == HtmlExportMode.NoSecrets;

            // Variables are applied at level 0 for the top-level item and at level 1 for children.
            Connection connectionVariable = VariableManager.ApplyVariables(false, isMasked, connection, 0);

            // The order of the four calls gives each item's layout: state and header, then
            // details, then descriptor HTML, then the dates block.
            WriteSubConnectionHeaderLayout1(connectionVariable, output, parameters);

            WriteItemLayout1(connectionVariable, output);

            WriteHtmlIfNotNull(connectionVariable, output, writtenMetaConnectionTypes, parameters);

            WriteConnectionHeaderLayout1(connectionVariable, output);

            // Iterates the unexpanded connection's children. Each child is dispatched on its own
            // original ConnectionType, and grandchildren are not visited.
            foreach (Connection connectionChild in connection.Children)
            {
                Connection child = VariableManager.ApplyVariables(false, isMasked, connectionChild, 1);

                WriteSubConnectionHeaderLayout1(child, output, parameters);

                switch (connectionChild.ConnectionType)
                {
                    case ConnectionType.Meta:
                        WriteItemMetaLayout1(child, output);
                        WriteHtmlIfNotNull(child, output, writtenMetaConnectionTypes, parameters);

                        break;
                    case ConnectionType.DataEntry:
                        WriteItemConnectionLayout1(child, output);
                        WriteDataEntryHtmlIfNotNull(child, output, writtenDataEntryConnectionTypes, parameters);

                        break;
                    default:
                        WriteItemLayout1(child, output);
                        WriteHtmlIfNotNull(child, output, writtenMetaConnectionTypes, parameters);

                        break;
                }

                WriteConnectionHeaderLayout1(child, output);
            }
        }

        /// <summary>
        /// Writes a Meta top-level item. The top-level connection is written as given, without
        /// ApplyVariables; only its children pass through it.
        /// </summary>
        private static void WriteMetaConnection(Connection connection, StringBuilder output, List<ConnectionTypeDescriptor> writtenMetaConnectionTypes, List<DataEntryConnectionTypeDescriptor> writtenDataEntryConnectionTypes, HtmlExportParameters parameters)
        {
            bool isMasked = parameters.Mode == HtmlExportMode.NoSecrets;

            WriteSubConnectionHeaderLayout1(connection, output, parameters);

            WriteItemMetaLayout1(connection, output);

            WriteHtmlIfNotNull(connection, output, writtenMetaConnectionTypes, parameters);

            // The dates block closes the parent's section before any child sections begin.
            WriteConnectionHeaderLayout1(connection, output);

            foreach (Connection connectionChild in connection.Children)
            {
                Connection child = VariableManager.ApplyVariables(false, isMasked, connectionChild, 1);

                WriteSubConnectionHeaderLayout1(child, output, parameters);

                switch (connectionChild.ConnectionType)
                {
                    case ConnectionType.Meta:
                        WriteItemMetaLayout1(child, output);
                        WriteHtmlIfNotNull(child, output, writtenMetaConnectionTypes, parameters);

                        break;
                    case ConnectionType.DataEntry:
                        WriteItemConnectionLayout1(child, output);
                        WriteDataEntryHtmlIfNotNull(child, output, writtenDataEntryConnectionTypes, parameters);

                        break;
                    default:
                        WriteItemLayout1(child, output);
                        WriteHtmlIfNotNull(child, output, writtenMetaConnectionTypes, parameters);

                        break;
                }

                WriteConnectionHeaderLayout1(child, output);
            }
        }

        /// <summary>
        /// Writes a DataEntry top-level item using the connection detail layout and the data entry
        /// descriptors. As in WriteMetaConnection, only the children go through ApplyVariables.
        /// </summary>
        private static void WriteDataEntryConnection(Connection connection, StringBuilder output, List<ConnectionTypeDescriptor> writtenMetaConnectionTypes, List<DataEntryConnectionTypeDescriptor> writtenDataEntryConnectionTypes, HtmlExportParameters parameters)
        {
            bool isMasked = parameters.Mode == HtmlExportMode.NoSecrets;

            WriteSubConnectionHeaderLayout1(connection, output, parameters);

            WriteItemConnectionLayout1(connection, output);

            WriteDataEntryHtmlIfNotNull(connection, output, writtenDataEntryConnectionTypes, parameters);

            WriteConnectionHeaderLayout1(connection, output);

            foreach (Connection connectionChild in connection.Children)
            {
                Connection child = VariableManager.ApplyVariables(false, isMasked, connectionChild, 1);

                WriteSubConnectionHeaderLayout1(child, output, parameters);

                switch (connectionChild.ConnectionType)
                {
                    case ConnectionType.Meta:
                        WriteItemMetaLayout1(child, output);
                        WriteHtmlIfNotNull(child, output, writtenMetaConnectionTypes, parameters);

                        break;
                    case ConnectionType.DataEntry:
                        WriteItemConnectionLayout1(child, output);
                        WriteDataEntryHtmlIfNotNull(child, output, writtenDataEntryConnectionTypes, parameters);

                        break;
                    default:
                        WriteItemLayout1(child, output);
                        WriteHtmlIfNotNull(child, output, writtenMetaConnectionTypes, parameters);

                        break;
                }

                WriteConnectionHeaderLayout1(child, output);
            }
        }

        /// <summary>
        /// Encode *IImage* to string in Base64
        /// </summary>
        /// <param name="image">Must be *IImage*</param>
        /// <returns>
        /// Base64 string,
        /// Or string.empty
        /// </returns>
        private static string ImageToBase64(IImage image)
        {
            // Any exception is logged at debug level and swallowed. A failing image therefore
            // yields an empty src instead of stopping the whole export.
            try
            {
                return Kernel.ImageUtilsService.ImageToBase64(image, System.Drawing.Imaging.ImageFormat.Png);
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e, false);

                return string.Empty;
            }
        }

        /// <summary>
        /// Written after an item's details and descriptor output, so the modified and created dates
        /// close each item. The idiv-h wrapper is written whatever the dates hold.
        /// </summary>
        private static void WriteConnectionHeaderLayout1(Connection connection, StringBuilder itemHeader)
        {
            WriteItemContentStart("idiv-h", itemHeader);

            WriteRowDate("cs-md", UIResources.lblModifiedOn, connection.UpdateDateTime, itemHeader, true);
            WriteRowDate("cs-cr", UIResources.lblCreationDate, connection.CreationDateTime, itemHeader, true);
            
            WriteItemContentEnd(itemHeader);
        }

        /// <summary>
        /// Markdown descriptions become a link to the formatted description URL. RTF is converted
        /// to plain text, and any other mode uses Description directly. Both text cases keep line
        /// breaks.
        /// </summary>
        private static void WriteFolderDescriptionRow(Connection connection, StringBuilder body)
        {
            if (connection.DescriptionMode == DescriptionMode.Markdown)
            {
                WriteRowHref("ccn-r", UIResources.lblDescription, connection.DescriptionUrlFormatted, body, "", ImagePaletteType.Link);
            }
            else
            {
                WriteRow("ccn-r", UIResources.lblDescription, connection.DescriptionMode == DescriptionMode.Rtf
                    ? RtfHelper.ToText(connection.DescriptionRtf)
                    : connection.Description, body, true, true);
            }
        }

        private static void WriteFolderTags(Connection connection, StringBuilder body)
        {
            // Merges the connection's keywords through KeywordsManager into one list with enabled
            // flags.
            SortableBindingList<Keyword> keywordsTagsMerged = KeywordsManager.GetKeywords(connection.MetaInformation.Keywords, connection.ToSingleArray(), false);

            // All returns true on an empty list, so a connection with no keywords also writes
            // nothing.
            if (keywordsTagsMerged.All(x => x.Enabled == false))
            {
                return;
            }

            const string className = "ccn-tg";
            string label = UIResources.lblTags;

            // Only enabled keyword values become tag badges.
            WriteRowTags(className, label, keywordsTagsMerged.Where(x => x.Enabled).Select(x => x.Value), body);
        }

        /// <summary>
        /// Looks up the descriptor by type and subtype. When none is found, nothing is written.
        /// </summary>
        private static void WriteHtmlIfNotNull(Connection connection, StringBuilder output, List<ConnectionTypeDescriptor> writtenMetaConnectionTypes, HtmlExportParameters parameters)
        {
            ConnectionTypeDescriptor descriptor = ConnectionTypeManager.Find(connection.ConnectionType, connection.ConnectionSubType);

            if (descriptor == default)
            {
                return;
            }

            // Records the descriptor once; the HTML is still appended for every connection that
            // uses it.
            if (!writtenMetaConnectionTypes.Contains(descriptor))
            {
                writtenMetaConnectionTypes.Add(descriptor);
            }

            output.AppendLine(descriptor.ExportToHtml(connection, parameters));
        }

        /// <summary>
        /// Handles each connection type listed in the data entry separately.
        /// </summary>
        private static void WriteDataEntryHtmlIfNotNull(Connection connection, StringBuilder output, List<DataEntryConnectionTypeDescriptor> writtenDataEntryConnectionTypes, HtmlExportParameters parameters)
        {
            connection.DataEntry.ConnectionTypes.ForEach(dei =>
            {
                DataEntryConnectionTypeDescriptor descriptor = DataEntryConnectionTypeManager.Find(dei.DataEntryConnectionType, dei.SubConnectionType);

                // An unknown type pair is logged at info level. Returning from the lambda skips
                // only that entry; the remaining entries are still written.
                if (descriptor == default)
                {
                    LogManager.LogInfo($"{dei.DataEntryConnectionType}, {dei.SubConnectionType}");

                    return;
                }

                if (!writtenDataEntryConnectionTypes.Contains(descriptor))
                {
                    writtenDataEntryConnectionTypes.Add(descriptor);
                }

                output.AppendLine(descriptor.ExportToHtml(connection, parameters));
            });
        }

        /// <summary>
        /// Wraps all items in one Bootstrap container, row and column, then dispatches each
        /// connection by its type.
        /// </summary>
        private static void WriteConnections(IEnumerable<Connection> connections, List<ConnectionTypeDescriptor> writtenMetaConnectionTypes, List<DataEntryConnectionTypeDescriptor> writtenDataEntryConnectionTypes, StringBuilder output, HtmlExportParameters parameters)
        {
            output.AppendLine(
@"<div class=""container"">
<div class=""row"">
<div class=""col"">");

            connections.ForEach(connection =>
            {
                switch (connection.ConnectionType)
                {
                    case ConnectionType.Meta:
                        WriteMetaConnection(connection, output, writtenMetaConnectionTypes, writtenDataEntryConnectionTypes, parameters);

                        break;
                    case ConnectionType.DataEntry:
                        WriteDataEntryConnection(connection, output, writtenMetaConnectionTypes, writtenDataEntryConnectionTypes, parameters);

                        break;
                    default:
                        WriteConnection(connection, output, writtenMetaConnectionTypes, writtenDataEntryConnectionTypes, parameters);

                        break;
                }
            });

            output.AppendLine(
@"</div>
</div>
</div>");
        }

        /// <summary>
        /// Rows are collected in a scratch builder so the indsc wrapper is written only when at
        /// least one row was produced.
        /// </summary>
        private static void WriteItemLayout1(Connection connection, StringBuilder body)
        {
            StringBuilder div = new StringBuilder();

            // The folder row is shown only when the main group differs from the item's own name.
            bool includeItemFolderRow = connection.GroupMain != connection.Name;

            if (includeItemFolderRow)
            {
                const string className = "itm-f";

                WriteRow(className, UIResources.lblFolder, connection.GroupMain, div, true, false);
            }

            // External repositories add a Vault row with the repository name resolved from
            // RepositoryID.
            if (connection.IsExternalRepository)
            {
                const string className = "itm-v";

                WriteRow(className, UIResources.lblVault, RepositoryManager.GetRepositoryName(connection.RepositoryID.ToGuid()), div, true, false);
            }

            WriteFolderDescriptionRow(connection, div);

            WriteRowDate("itm-ex", UIResources.lblExpiration, connection.MetaInformation.Expiration, div, false);

            WriteFolderTags(connection, div);

            if (string.IsNullOrEmpty(div.ToString()))
            {
                return;
            }

            WriteItemContentStart("indsc", body);

            body.Append(div);

            WriteItemContentEnd(body);
        }

        /// <summary>
        /// Same as WriteItemLayout1 but without the vault and expiration rows.
        /// </summary>
        private static void WriteItemMetaLayout1(Connection connection, StringBuilder body)
        {
            StringBuilder div = new StringBuilder();

            bool includeItemFolderRow = connection.GroupMain != connection.Name;

            if (includeItemFolderRow)
            {
                const string className = "itm-f";

                WriteRow(className, UIResources.lblFolder, connection.GroupMain, div, true, false);
            }

            WriteFolderDescriptionRow(connection, div);

            WriteFolderTags(connection, div);

            if (string.IsNullOrEmpty(div.ToString()))
            {
                return;
            }

            WriteItemContentStart("indsc", body);

            body.Append(div);

            WriteItemContentEnd(body);
        }

        /// <summary>
        /// Details layout for data entries, adding website, employee and host rows to the folder,
        /// description, expiration and tag rows.
        /// </summary>
        private static void WriteItemConnectionLayout1(Connection connection, StringBuilder body)
        {
            StringBuilder div = new StringBuilder();

            bool includeItemFolderRow = connection.GroupMain != connection.Name;

            if (includeItemFolderRow)
            {
                const string className = "ccn-f";

                WriteRow(className, UIResources.lblFolder, connection.GroupMain, body, true, false);
            }

            WriteFolderDescriptionRow(connection, div);

            // Picks the first non-empty of DownloadUrl, Url and UrlMain. For example, an empty
            // DownloadUrl and Url "x" gives "x". If all are empty the result is null and
            // WriteRowHref writes nothing.
            string genericHref = new[]
            {
                connection.DataEntry.DownloadUrl, connection.DataEntry.Url, connection.DataEntry.UrlMain
            }.FirstOrDefault(d => false == string.IsNullOrEmpty(d));

            WriteRowHref("itm-a", UIResources.lblWebsite, genericHref, div, "", ImagePaletteType.Link);

            WriteRowDate("itm-ex", UIResources.lblExpiration, connection.MetaInformation.Expiration, div, false);

            WriteFolderTags(connection, div);

            WriteRow("itm-eg", UIResources.lblEmployee, connection.DataEntry.Employee, div, true, false);

            WriteRowHref("itm-h", UIResources.lblHost, connection.DataEntry.Host, div, "", ImagePaletteType.Link);

            if (string.IsNullOrEmpty(div.ToString()))
            {
                return;
            }

            WriteItemContentStart("indsc", body);

            body.Append(div);

            WriteItemContentEnd(body);
        }
        
        /// <summary>
        /// Chooses the header image in three steps. LargeImage, when present, becomes an inline
        /// 64x64 PNG. Otherwise the built-in SVG is used, colored with the descriptor's palette or
        /// Primary. If that is empty, a custom SVG colored by the custom image hex is used.
        /// </summary>
        private static void WriteSubConnectionHeaderLayout1(Connection connection, StringBuilder output, HtmlExportParameters parameters)
        {
            Image largeImage = connection.LargeImage;

            string img;

            if (largeImage != null)
            {
                img = string.Format(@"<img height=""64"" width=""64"" src=""{0}"" loading=""lazy"">", ImageToBase64(connection.LargeImage));
            }
            else
            {
                BaseConnectionTypeDescriptor descriptor = ConnectionTypeManager.GetDescriptor(connection);

                img = ImageResources.GetSvgRaw(connection.SvgName, descriptor != default ? descriptor.ImagePaletteType : ImagePaletteType.Primary);

                if (string.IsNullOrEmpty(img))
                {
                    string customImageHex = global::Services.Android.Managers.CustomImageManager.GetCustomImageColorHex(connection.ImageName);

                    img = ImageResources.GetCustomSvgRaw(connection.SvgName, customImageHex);
                }
            }

            // The state badge is written before the oitem div, so it appears above the item's
            // title.
            WriteSubConnectionStateLayout1(connection, output, parameters);

            output.AppendLine("<div class=\"oitem\" role=\"oitem\">");

            // The expanded name and type name are encoded, with null shown as empty; the image
            // markup is inserted raw.
            output.AppendFormat("<a class=\"head-ht\"><div class=\"head-cr\">{0}</div><div class=\"head-ti\">{1}</div><div class=\"head-ty\">{2}</div></a>", img, HtmlUtils.HtmlEncode(connection.NameExpanded ?? string.Empty), HtmlUtils.HtmlEncode(ConnectionTypeManager.GetTypeName(connection) ?? string.Empty));

            output.AppendLine("</div>");
        }

        /// <summary>
        /// A null state array is treated as empty, and the first entry matching the connection ID
        /// is used.
        /// </summary>
        private static void WriteSubConnectionStateLayout1(Connection connection, StringBuilder output, HtmlExportParameters parameters)
        {
            ConnectionStateInformation[] informations = ConnectionStateManager.ConnectionStateInformations ?? new ConnectionStateInformation[0];

            ConnectionStateInformation appliedStateInformation = informations.FirstOrDefault(info => info.ConnectionID == connection.ID);
                        
            // Nothing is written when ShowState is off or no state entry exists for this
            // connection.
            if (!parameters.ShowState || appliedStateInformation == default)
            {
                return;
            }

            ConnectionStateType stateType = appliedStateInformation.State;

            // A Work state fetches the checkout record and shows its comment and the user name
            // resolved from UserID. A Readonly state passes an empty comment and user.
            if (stateType == ConnectionStateType.Work)
            {
                ConnectionStateInformationDetail workStateInformationDetail = ConnectionManager.DataSource.State.GetCheckOut(connection.ID.ToString(), true);
                
                if (workStateInformationDetail != default)
                {
                    output.AppendLine(GetDisplayCheckoutConnectionState(workStateInformationDetail.Comment, UserManager.GetUserNameByUserInfoID(workStateInformationDetail.UserID), UIResources.lblCheckedOut, "state-mini-icon checkout"));
                }
            }
            else if (stateType == ConnectionStateType.Readonly)
            {
                output.AppendLine(GetDisplayCheckoutConnectionState(string.Empty, string.Empty, UIResources.lblLockedEdit, "state-mini-icon readonly"));
            }
        }

        /// <summary>
        /// Returns an empty string when the comment is empty. The comment is encoded into the
        /// data-balloon tooltip attribute and the user name is encoded into the text. svgText and
        /// className go in raw, giving svgText, a line break, then the user name.
        /// </summary>
        private static string GetDisplayCheckoutConnectionState(string comment, string userName, string svgText, string className)
        {
            if (string.IsNullOrEmpty(comment))
            {
                return string.Empty;
            }

            return string.Format("<span data-balloon-pos=\"up\" data-balloon-length=\"large\" {1} class=\"{2}\">{3}<br>{0}</span><br>",
                HtmlUtils.HtmlEncode(userName ?? string.Empty),
                string.Format("data-balloon=\"{0}\"", HtmlUtils.HtmlEncode(comment)),
                className,
                svgText);
        }

        #endregion
    }
}
