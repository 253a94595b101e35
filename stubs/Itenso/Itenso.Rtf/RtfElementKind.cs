// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
namespace Itenso.Rtf
{
    /// <summary>
    /// What an element of an RTF document is.
    /// </summary>
    public enum RtfElementKind
    {
        Tag,
        Group,
        Text
    }
}
