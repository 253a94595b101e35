// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
namespace Itenso.Rtf
{
    /// <summary>
    /// An element of an RTF document: a group, a tag (control word) or text.
    /// </summary>
    public interface IRtfElement
    {
        RtfElementKind Kind { get; }
    }
}
