// Stand-in for AndroidSVG's Java class com.caverock.androidsvg.PreserveAspectRatio (the Java library bound in 006
// cannot run here), with the members that 006's binding calls: the binding reaches it through the JNI stand-in
// (Java.Interop.JavaClass), and its peers stand for these objects.
using System;
using Android.Runtime;

namespace Com.Caverock.Androidsvg
{
	[Register("com/caverock/androidsvg/PreserveAspectRatio")]
	internal class PreserveAspectRatio
	{
		[Register("UNSCALED")]
		public static readonly PreserveAspectRatio Unscaled = new PreserveAspectRatio(null, null);

		[Register("STRETCH")]
		public static readonly PreserveAspectRatio Stretch = new PreserveAspectRatio(Alignment.none, null);

		[Register("LETTERBOX")]
		public static readonly PreserveAspectRatio Letterbox = new PreserveAspectRatio(Alignment.xMidYMid, Scale.meet);

		[Register("START")]
		public static readonly PreserveAspectRatio Start = new PreserveAspectRatio(Alignment.xMinYMin, Scale.meet);

		[Register("END")]
		public static readonly PreserveAspectRatio End = new PreserveAspectRatio(Alignment.xMaxYMax, Scale.meet);

		[Register("TOP")]
		public static readonly PreserveAspectRatio Top = new PreserveAspectRatio(Alignment.xMidYMin, Scale.meet);

		[Register("BOTTOM")]
		public static readonly PreserveAspectRatio Bottom = new PreserveAspectRatio(Alignment.xMidYMax, Scale.meet);

		[Register("FULLSCREEN")]
		public static readonly PreserveAspectRatio Fullscreen = new PreserveAspectRatio(Alignment.xMidYMid, Scale.slice);

		[Register("FULLSCREEN_START")]
		public static readonly PreserveAspectRatio FullscreenStart = new PreserveAspectRatio(Alignment.xMinYMin, Scale.slice);

		private readonly Alignment? alignment;
		private readonly Scale? scale;

		private PreserveAspectRatio(Alignment? alignment, Scale? scale)
		{
			this.alignment = alignment;
			this.scale = scale;
		}

		[Register("com/caverock/androidsvg/PreserveAspectRatio$Alignment")]
		public enum Alignment
		{
			none,
			xMinYMin,
			xMidYMin,
			xMaxYMin,
			xMinYMid,
			xMidYMid,
			xMaxYMid,
			xMinYMax,
			xMidYMax,
			xMaxYMax
		}

		[Register("com/caverock/androidsvg/PreserveAspectRatio$Scale")]
		public enum Scale
		{
			meet,
			slice
		}

		/// <summary>
		/// The value of a preserveAspectRatio attribute: an alignment, then meet or slice (no scale when left out).
		/// </summary>
		[Register("of")]
		public static PreserveAspectRatio Of(string value)
		{
			var words = value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words.Length > 2 || !Enum.IsDefined(typeof(Alignment), words[0]) || (words.Length == 2 && !Enum.IsDefined(typeof(Scale), words[1])))
				throw new SVGParseException("Invalid preserveAspectRatio definition: " + value);

			return new PreserveAspectRatio((Alignment)Enum.Parse(typeof(Alignment), words[0]), words.Length == 2 ? (Scale)Enum.Parse(typeof(Scale), words[1]) : (Scale?)null);
		}

		[Register("getAlignment")]
		public Alignment? GetAlignment()
		{
			return alignment;
		}

		[Register("getScale")]
		public Scale? GetScale()
		{
			return scale;
		}
	}
}
