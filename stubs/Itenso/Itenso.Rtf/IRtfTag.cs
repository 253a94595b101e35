// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
namespace Itenso.Rtf
{
    /// <summary>
    /// A control word of an RTF document ("\b", "\i0", "\fs20"). Its text (<see cref="object.ToString"/>) is the word
    /// with its backslash and its value ("\i0").
    /// </summary>
    public interface IRtfTag : IRtfElement
    {
        /// <summary>
        /// The word without its value ("i").
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The value after the word ("0"), empty when it has none.
        /// </summary>
        string ValueAsText { get; }
    }
}
