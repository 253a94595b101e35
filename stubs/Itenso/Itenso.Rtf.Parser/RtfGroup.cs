// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
using System.Collections.Generic;

namespace Itenso.Rtf.Parser
{
    /// <summary>
    /// A group read by the parser.
    /// </summary>
    public class RtfGroup : IRtfGroup
    {
        public RtfElementKind Kind => RtfElementKind.Group;

        public IList<IRtfElement> Contents { get; } = new List<IRtfElement>();
    }
}
