// Stand-in for Mono.Android's Android.Graphics.Bitmap: a block of 32-bit ARGB pixels held in memory.
using System;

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
	}
}
