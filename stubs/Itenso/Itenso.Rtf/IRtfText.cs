// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
namespace Itenso.Rtf
{
    /// <summary>
    /// Text of an RTF document, with its escapes and special characters decoded.
    /// </summary>
    public interface IRtfText : IRtfElement
    {
        string Text { get; }
    }
}
