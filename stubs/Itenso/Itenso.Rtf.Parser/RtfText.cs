// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
namespace Itenso.Rtf.Parser
{
    /// <summary>
    /// Text read by the parser; consecutive pieces of text of a group are joined.
    /// </summary>
    public class RtfText : IRtfText
    {
        public RtfText(string text)
        {
            this.Text = text;
        }

        public RtfElementKind Kind => RtfElementKind.Text;

        public string Text { get; internal set; }
    }
}
