// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Itenso.Rtf.Support;

namespace Itenso.Rtf.Parser
{
    /// <summary>
    /// Reads an RTF document and hands its groups, control words and text to the structure builder.
    /// Escapes ("\\", "\{", "\}"), hexadecimal characters ("\'e9", in the code page of "\ansicpg"), Unicode
    /// characters ("\u233" and the "\ucN" replacement characters that follow) and the special symbols are decoded
    /// into text.
    /// </summary>
    public class RtfParser
    {
        private const int DefaultCodePage = 1252;

        private readonly RtfParserListenerStructureBuilder listener;

        public RtfParser(RtfParserListenerStructureBuilder listener)
        {
            this.listener = listener ?? throw new ArgumentNullException(nameof(listener));
        }

        /// <summary>
        /// Stops reading once the outermost group is closed.
        /// </summary>
        public bool IgnoreContentAfterRootGroup { get; set; }

        public void Parse(RtfSource source)
        {
            var rtf = source?.Text ?? throw new ArgumentNullException(nameof(source));
            var encoding = GetEncoding(DefaultCodePage);
            var skipCounts = new Stack<int>();
            var unicodeSkip = 1;
            var pendingSkip = 0;
            var bytes = new List<byte>();
            var text = new StringBuilder();
            var rootSeen = false;
            var i = 0;

            void FlushBytes()
            {
                if (bytes.Count > 0)
                {
                    text.Append(encoding.GetString(bytes.ToArray()));
                    bytes.Clear();
                }
            }

            void FlushText()
            {
                FlushBytes();
                if (text.Length > 0)
                {
                    this.listener.TextFound(text.ToString());
                    text.Clear();
                }
            }

            while (i < rtf.Length)
            {
                var c = rtf[i];
                if (c == '{' || c == '}')
                {
                    FlushText();
                    pendingSkip = 0;
                    if (c == '{')
                    {
                        if (rootSeen && this.listener.Level == 0 && this.IgnoreContentAfterRootGroup)
                        {
                            break;
                        }

                        skipCounts.Push(unicodeSkip);
                        this.listener.GroupBegin();
                        rootSeen = true;
                    }
                    else
                    {
                        this.listener.GroupEnd();
                        unicodeSkip = skipCounts.Count > 0 ? skipCounts.Pop() : 1;
                        if (this.listener.Level == 0 && this.IgnoreContentAfterRootGroup)
                        {
                            break;
                        }
                    }

                    i++;
                    continue;
                }

                if (c == '\r' || c == '\n')
                {
                    i++;
                    continue;
                }

                if (c != '\\')
                {
                    if (pendingSkip > 0)
                    {
                        pendingSkip--;
                    }
                    else
                    {
                        FlushBytes();
                        text.Append(c);
                    }

                    i++;
                    continue;
                }

                i++;
                if (i >= rtf.Length)
                {
                    break;
                }

                c = rtf[i];
                if (char.IsLetter(c))
                {
                    var start = i;
                    while (i < rtf.Length && char.IsLetter(rtf[i]))
                    {
                        i++;
                    }

                    var name = rtf.Substring(start, i - start);
                    start = i;
                    if (i < rtf.Length && (rtf[i] == '-' || char.IsDigit(rtf[i])))
                    {
                        i++;
                        while (i < rtf.Length && char.IsDigit(rtf[i]))
                        {
                            i++;
                        }
                    }

                    var value = rtf.Substring(start, i - start);
                    if (i < rtf.Length && rtf[i] == ' ')
                    {
                        i++;
                    }

                    var number = 0;
                    var hasNumber = value.Length > 0 && int.TryParse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number);
                    switch (name)
                    {
                        case "u":
                            FlushBytes();
                            text.Append((char)(hasNumber && number < 0 ? number + 65536 : number));
                            pendingSkip = unicodeSkip;
                            continue;
                        case "uc":
                            unicodeSkip = hasNumber ? number : 1;
                            break;
                        case "ansicpg":
                            FlushBytes();
                            encoding = GetEncoding(hasNumber ? number : DefaultCodePage);
                            break;
                        case "tab":
                            FlushBytes();
                            text.Append('\t');
                            continue;
                        case "emdash":
                            FlushBytes();
                            text.Append('\u2014');
                            continue;
                        case "endash":
                            FlushBytes();
                            text.Append('\u2013');
                            continue;
                        case "lquote":
                            FlushBytes();
                            text.Append('\u2018');
                            continue;
                        case "rquote":
                            FlushBytes();
                            text.Append('\u2019');
                            continue;
                        case "ldblquote":
                            FlushBytes();
                            text.Append('\u201C');
                            continue;
                        case "rdblquote":
                            FlushBytes();
                            text.Append('\u201D');
                            continue;
                        case "bullet":
                            FlushBytes();
                            text.Append('\u2022');
                            continue;
                    }

                    FlushText();
                    pendingSkip = 0;
                    this.listener.TagFound(name, value);
                    continue;
                }

                i++;
                switch (c)
                {
                    case '\\':
                    case '{':
                    case '}':
                        FlushBytes();
                        text.Append(c);
                        break;
                    case '~':
                        FlushBytes();
                        text.Append('\u00A0');
                        break;
                    case '_':
                        FlushBytes();
                        text.Append('\u2011');
                        break;
                    case '-':
                        break;
                    case '\'':
                        if (i + 1 < rtf.Length && byte.TryParse(rtf.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var b))
                        {
                            i += 2;
                            if (pendingSkip > 0)
                            {
                                pendingSkip--;
                            }
                            else
                            {
                                bytes.Add(b);
                            }
                        }

                        break;
                    case '\r':
                    case '\n':
                        FlushText();
                        this.listener.TagFound("par", string.Empty);
                        break;
                    default:
                        FlushText();
                        this.listener.TagFound(c.ToString(), string.Empty);
                        break;
                }
            }

            if (this.listener.StructureRoot == null)
            {
                throw new RtfException("No RTF group found");
            }
        }

        private static Encoding GetEncoding(int codePage)
        {
            try
            {
                return Encoding.GetEncoding(codePage);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException)
            {
                return Encoding.GetEncoding(28591);
            }
        }
    }
}
