// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
namespace Itenso.Rtf
{
    /// <summary>
    /// A control word of an RTF document ("\b", "\i0", "\fs20"). Its text (<see cref="object.ToString"/>) is the word
    /// with its numeric value, without the backslash.
    /// </summary>
    public interface IRtfTag : IRtfElement
    {
        /// <summary>
        /// The word with its value ("i0"), as written in the document.
        /// </summary>
        string ValueAsText { get; }
    }
}
