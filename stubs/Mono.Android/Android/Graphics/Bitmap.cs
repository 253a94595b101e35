// Stand-in for Mono.Android's Android.Graphics.Bitmap: a block of 32-bit ARGB pixels held in memory, encoded by
// System.Drawing (the quality of a JPEG is System.Drawing's default) and scaled by sampling the nearest pixel.
using System;
using System.Drawing.Imaging;
using System.IO;

namespace Android.Graphics
{
	public sealed class Bitmap
	{
		private readonly int[] pixels;

		internal Bitmap(int width, int height)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("width and height must be > 0");

			Width = width;
			Height = height;
			pixels = new int[width * height];
		}

		public int Height { get; private set; }

		public int Width { get; private set; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap(width, height);
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			var bitmap = new Bitmap(dstWidth, dstHeight);
			for (int y = 0; y < dstHeight; y++)
				for (int x = 0; x < dstWidth; x++)
					bitmap.SetPixel(x, y, src.GetPixel(x * src.Width / dstWidth, y * src.Height / dstHeight));
			return bitmap;
		}

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			using (var image = new System.Drawing.Bitmap(Width, Height, PixelFormat.Format32bppArgb))
			{
				for (int y = 0; y < Height; y++)
					for (int x = 0; x < Width; x++)
						image.SetPixel(x, y, System.Drawing.Color.FromArgb(GetPixel(x, y)));
				image.Save(stream, format.ImageFormat);
				return true;
			}
		}

		public int GetPixel(int x, int y)
		{
			return pixels[y * Width + x];
		}

		internal void SetPixel(int x, int y, int color)
		{
			pixels[y * Width + x] = color;
		}

		public sealed class Config
		{
			private Config()
			{
			}

			public static Config Argb8888 { get; } = new Config();
		}

		public sealed class CompressFormat
		{
			private CompressFormat(ImageFormat imageFormat)
			{
				ImageFormat = imageFormat;
			}

			internal ImageFormat ImageFormat { get; private set; }

			public static CompressFormat Jpeg { get; } = new CompressFormat(ImageFormat.Jpeg);

			public static CompressFormat Png { get; } = new CompressFormat(ImageFormat.Png);
		}
	}
}
