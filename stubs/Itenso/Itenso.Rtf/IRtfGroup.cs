// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
using System.Collections.Generic;

namespace Itenso.Rtf
{
    /// <summary>
    /// A group of an RTF document ("{...}") and the elements it holds, in order.
    /// </summary>
    public interface IRtfGroup : IRtfElement
    {
        IList<IRtfElement> Contents { get; }
    }
}
