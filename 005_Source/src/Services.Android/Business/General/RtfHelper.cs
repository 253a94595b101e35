using Daldevel.RemoteDesktopManager.Managers;
using Itenso.Rtf;
using Itenso.Rtf.Parser;
using Itenso.Rtf.Support;
using System;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class RtfHelper
    {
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
                foreach (IRtfElement element in mainGroup.Contents)
                {
                    switch (element.Kind)
                    {
                        case RtfElementKind.Tag:
                            var tag = (IRtfTag)element;

                            if (tag.ToString() == "par")
                            {
                                finalResult.Append(Environment.NewLine);
                            }
                            else if (tag.ToString() == "ltrpar")
                            {
                                finalResult.Append("<br/>");
                            }
                            else if (tag.ToString() == "i")
                            {
                                finalResult.Append("<i>");
                            }
                            else if (tag.ToString() == "b")
                            {
                                finalResult.Append("<b>");
                            }
                            else if (tag.ToString() == "ul")
                            {
                                finalResult.Append("<u>");
                            }
                            else if (tag.ToString() == "strike")
                            {
                                finalResult.Append("<strike>");
                            }
                            else if (tag.ToString() == "super")
                            {
                                finalResult.Append("<sup>");
                            }
                            else if (tag.ToString() == "sub")
                            {
                                finalResult.Append("<sub>");
                            }
                            else if (tag.ValueAsText == "i0")
                            {
                                finalResult.Append(Environment.NewLine);
                            }
                            else if (tag.ValueAsText == "ul0")
                            {
                                finalResult.Append("</u>");
                            }

                            break;
                        case RtfElementKind.Text:
                            var txt = (IRtfText)element;
                            finalResult.Append(txt.Text);
                            break;
                    };
                }

                return finalResult.ToString();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return null;
            }
        }

        private static string ToTextInternal(IRtfGroup mainGroup)
        {
            try
            {
                StringBuilder finalResult = new StringBuilder();
                foreach (IRtfElement element in mainGroup.Contents)
                {
                    switch (element.Kind)
                    {
                        case RtfElementKind.Tag:
                            var tag = (IRtfTag)element;

                            if (tag.ToString() == "par")
                            {
                                finalResult.Append(Environment.NewLine);
                            }
                            else if (tag.ValueAsText == "i0")
                            {
                                finalResult.Append(Environment.NewLine);
                            }
                            else if (tag.ValueAsText == "ul0")
                            {
                                finalResult.Append("</u>");
                            }

                            break;
                        case RtfElementKind.Text:
                            var txt = (IRtfText)element;
                            finalResult.Append(txt.Text);
                            break;
                    };
                }

                return finalResult.ToString();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return null;
            }
        }

        private static IRtfGroup CreateStructureFromRtf(string rtf)
        {
            IRtfGroup mainGroup;
            try
            {
                var listener = new RtfParserListenerStructureBuilder();
                var parser = new RtfParser(listener);
                parser.IgnoreContentAfterRootGroup = true;

                var rtfSource = new RtfSource(rtf);

                parser.Parse(rtfSource);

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
