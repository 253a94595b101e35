// Stand-in for Mono.Android's Android.Graphics.Drawables.BitmapDrawable: an image file decoded by System.Drawing,
// drawn scaled into its bounds. A file that cannot be decoded gives no bitmap and draws nothing, as on Android.
using System;
using System.IO;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
	public class BitmapDrawable : Drawable
	{
		private readonly Bitmap bitmap;

		public BitmapDrawable(Resources res, string filepath)
		{
			try
			{
				using (var stream = File.OpenRead(filepath))
					bitmap = BitmapFactory.DecodeStream(stream);
			}
			catch (Exception)
			{
				bitmap = null;
			}
		}

		public BitmapDrawable(Resources res, Bitmap bitmap)
		{
			this.bitmap = bitmap;
		}

		public override void Draw(Canvas canvas)
		{
			int width = Right - Left, height = Bottom - Top;
			if (bitmap == null || width <= 0 || height <= 0)
				return;

			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					canvas.Blend(Left + x, Top + y, bitmap.GetPixel(x * bitmap.Width / width, y * bitmap.Height / height));
		}
	}
}
