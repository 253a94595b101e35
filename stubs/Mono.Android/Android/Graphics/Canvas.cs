// Stand-in for Mono.Android's Android.Graphics.Canvas: draws into its bitmap by blending colours over its pixels.
namespace Android.Graphics
{
	public class Canvas
	{
		public Canvas(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		internal Bitmap Bitmap { get; private set; }

		// Source-over blending of a non-premultiplied ARGB colour; points outside the bitmap are clipped.
		internal void Blend(int x, int y, int color)
		{
			if (x < 0 || y < 0 || x >= Bitmap.Width || y >= Bitmap.Height)
				return;

			int sourceAlpha = (color >> 24) & 0xFF;
			if (sourceAlpha == 0)
				return;
			if (sourceAlpha == 0xFF)
			{
				Bitmap.SetPixel(x, y, color);
				return;
			}

			int under = Bitmap.GetPixel(x, y);
			double sa = sourceAlpha / 255.0, da = ((under >> 24) & 0xFF) / 255.0 * (1 - sa), alpha = sa + da;
			int result = (int)System.Math.Round(alpha * 255) << 24;
			for (int shift = 0; shift < 24; shift += 8)
			{
				double channel = (((color >> shift) & 0xFF) * sa + ((under >> shift) & 0xFF) * da) / alpha;
				result |= (int)System.Math.Round(channel) << shift;
			}

			Bitmap.SetPixel(x, y, result);
		}
	}
}
