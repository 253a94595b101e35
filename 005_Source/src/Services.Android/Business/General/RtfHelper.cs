/*
 * Converts RTF strings to HTML or plain text. Each public method parses the input into a group
 * tree with CreateStructureFromRtf, then walks that tree recursively with AppendGroup. AppendGroup
 * writes into one shared StringBuilder, and its html flag chooses between markup with escaping and
 * bare text. When parsing fails, ToHtml logs the input and returns an empty string, while ToText
 * returns the raw input. A failure during the walk makes the internal methods return null, which
 * the public methods pass through.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Itenso.Rtf;
using Itenso.Rtf.Parser;
using Itenso.Rtf.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class RtfHelper
    {
        /// <summary>
        /// A nested group is skipped when its first element is a tag with one of these names; "*"
        /// is the RTF control symbol for an ignorable destination.
        /// </summary>
        private static readonly string[] Destinations = { "*", "colortbl", "fonttbl", "info", "pict", "stylesheet" };

        /// <summary>
        /// Maps RTF formatting control words to HTML element names, so "super" becomes "sup" and
        /// "ul" becomes "u"; "ulnone" is not a key, because AppendGroup looks it up as "ul" in
        /// order to close underline.
        /// </summary>
        private static readonly Dictionary<string, string> HtmlElements = new Dictionary<string, string>
        {
            { "b", "b" }, { "i", "i" }, { "strike", "strike" }, { "sub", "sub" }, { "super", "sup" }, { "ul", "u" }
        };

        public static string ToHtml(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
            {
                return string.Empty;
            }
            else
            {
                var rtfStructure = CreateStructureFromRtf(rtf);

                if (rtfStructure == null)
                {
                    // Only the HTML path logs the rejected input, and the log receives the full
                    // RTF text.
                    Daldevel.RemoteDesktopManager.Kernel.LogService.LogSilentError($"{nameof(RtfHelper.ToHtml)} : Invalid rtf to convert : {rtf}");
                    return string.Empty;
                }

                return ToHtmlInternal(rtfStructure);
            }
        }

        public static string ToText(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
            {
                return string.Empty;
            }
            else
            {
                var rtfStructure = CreateStructureFromRtf(rtf);

                if (rtfStructure == null)
                {
                    // Plain-text conversion falls back to the unparsed input, so the caller gets
                    // the RTF source instead of an empty string.
                    return rtf;
                }
                else
                {
                    return ToTextInternal(rtfStructure);
                }
            }
        }

        private static string ToHtmlInternal(IRtfGroup mainGroup)
        {
            try
            {
                StringBuilder finalResult = new StringBuilder();
                AppendGroup(mainGroup, finalResult, true);
                return finalResult.ToString();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                // This null reaches the caller of ToHtml unchanged, since ToHtml does not check
                // it.
                return null;
            }
        }

        private static string ToTextInternal(IRtfGroup mainGroup)
        {
            try
            {
                StringBuilder finalResult = new StringBuilder();
                AppendGroup(mainGroup, finalResult, false);
                return finalResult.ToString();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return null;
            }
        }

        /// <summary>
        /// Appends the text of the group and of the groups it holds (but not of the destinations: font and color
        /// tables, style sheet, document information, pictures, "\*" groups). In HTML, a formatting word opens its
        /// element, the same word with the value 0 closes it, and what is still open is closed at the group's end.
        /// </summary>
        private static void AppendGroup(IRtfGroup group, StringBuilder finalResult, bool html)
        {
            var openedElements = new List<string>();
            foreach (IRtfElement element in group.Contents)
            {
                switch (element.Kind)
                {
                    case RtfElementKind.Group:
                        var nestedGroup = (IRtfGroup)element;
                        // A destination is recognized only by a tag in first position; a group
                        // that starts with text or with another group is always walked.
                        var firstTag = nestedGroup.Contents.FirstOrDefault() as IRtfTag;
                        if (firstTag == null || !Destinations.Contains(firstTag.Name))
                        {
                            AppendGroup(nestedGroup, finalResult, html);
                        }

                        break;
                    case RtfElementKind.Tag:
                        var tag = (IRtfTag)element;
                        string htmlElement;

                        // "par" adds a newline in both modes; in text mode every other tag is
                        // ignored.
                        if (tag.Name == "par")
                        {
                            finalResult.Append(Environment.NewLine);
                        }
                        else if (!html)
                        {
                        }
                        else if (tag.Name == "ltrpar")
                        {
                            finalResult.Append("<br/>");
                        }
                        else if (HtmlElements.TryGetValue(tag.Name == "ulnone" ? "ul" : tag.Name, out htmlElement))
                        {
                            bool on = tag.Name != "ulnone" && tag.ValueAsText != "0";
                            // A repeated on-word opens nothing new. An off-word closes an element
                            // only if this same group opened it, so formatting opened in an outer
                            // group is not closed by an inner one.
                            if (on && !openedElements.Contains(htmlElement))
                            {
                                finalResult.Append("<" + htmlElement + ">");
                                openedElements.Add(htmlElement);
                            }
                            else if (!on && openedElements.Remove(htmlElement))
                            {
                                finalResult.Append("</" + htmlElement + ">");
                            }
                        }

                        break;
                    case RtfElementKind.Text:
                        var txt = (IRtfText)element;
                        // Only &, < and > are escaped; & must be replaced first, or the entities
                        // produced for < and > would be escaped again.
                        finalResult.Append(html ? txt.Text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;") : txt.Text);
                        break;
                };
            }

            // Closes whatever is still open in reverse order of opening, so opening b then i ends
            // with </i></b>.
            for (int i = openedElements.Count - 1; i >= 0; i--)
            {
                finalResult.Append("</" + openedElements[i] + ">");
            }
        }

        private static IRtfGroup CreateStructureFromRtf(string rtf)
        {
            IRtfGroup mainGroup;
            try
            {
                var listener = new RtfParserListenerStructureBuilder();
                var parser = new RtfParser(listener);
                // Stops once the root group closes, so anything after the final closing brace is
                // ignored.
                parser.IgnoreContentAfterRootGroup = true;

                var rtfSource = new RtfSource(rtf);

                parser.Parse(rtfSource);

                // StructureRoot holds the root group that the listener built during Parse.
                mainGroup = listener.StructureRoot;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return null;
            }

            return mainGroup;
        }
    }
}
