// Stand-in for AndroidSVG's com.caverock.androidsvg.SVGParseException (the Java library bound in 006 cannot run
// here): the document is not well-formed SVG.
using System;

namespace Com.Caverock.Androidsvg
{
	public class SVGParseException : Exception
	{
		public SVGParseException(string message)
			: base(message)
		{
		}

		public SVGParseException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
