// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
namespace Itenso.Rtf.Parser
{
    /// <summary>
    /// A control word read by the parser.
    /// </summary>
    public class RtfTag : IRtfTag
    {
        public RtfTag(string name, string value)
        {
            this.Name = name;
            this.ValueAsText = value ?? string.Empty;
        }

        public RtfElementKind Kind => RtfElementKind.Tag;

        public string Name { get; }

        public string ValueAsText { get; }

        public override string ToString()
        {
            return "\\" + this.Name + this.ValueAsText;
        }
    }
}
