// Stand-in for Mono.Android's Android.Util.DisplayMetrics: this host has no screen, it is described as a
// baseline (160 dpi) display.
namespace Android.Util
{
	public class DisplayMetrics
	{
		/// <summary>
		/// The scale of the display against 160 dpi.
		/// </summary>
		public float Density { get; set; } = 1f;
	}
}
