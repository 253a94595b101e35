// Stand-in for Mono.Android's Android.Graphics.BitmapFactory: image data (PNG, JPEG, GIF, BMP) decoded by
// System.Drawing into the stand-in's bitmap. Data that cannot be decoded gives no bitmap, as on Android.
using System;
using System.IO;

namespace Android.Graphics
{
	public static class BitmapFactory
	{
		public static Bitmap DecodeStream(Stream stream)
		{
			try
			{
				using (var image = new System.Drawing.Bitmap(stream))
				{
					var bitmap = new Bitmap(image.Width, image.Height);
					for (int y = 0; y < image.Height; y++)
						for (int x = 0; x < image.Width; x++)
							bitmap.SetPixel(x, y, image.GetPixel(x, y).ToArgb());
					return bitmap;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
