// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
using System;

namespace Itenso.Rtf
{
    /// <summary>
    /// The text is not valid RTF.
    /// </summary>
    public class RtfException : Exception
    {
        public RtfException(string message)
            : base(message)
        {
        }
    }
}
