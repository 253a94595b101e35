// Stand-in for AndroidSVG's com.caverock.androidsvg.SVG (the Java library bound in 006 cannot run here): the document
// is parsed and drawn by the Svg package (SVG.NET, on System.Drawing) at the document's size, and its pixels are
// painted over the canvas.
using System;
using Android.Graphics;
using Svg;

namespace Com.Caverock.Androidsvg
{
	public class SVG
	{
		private readonly SvgDocument document;

		private SVG(SvgDocument document)
		{
			this.document = document;
			DocumentWidth = document.Width.Value;
			DocumentHeight = document.Height.Value;
		}

		public float DocumentHeight { get; set; }

		public float DocumentWidth { get; set; }

		public static SVG GetFromString(string svg)
		{
			try
			{
				return new SVG(SvgDocument.FromSvg<SvgDocument>(svg));
			}
			catch (Exception e)
			{
				throw new SVGParseException("SVG parse error: " + e.Message, e);
			}
		}

		public void RenderToCanvas(Canvas canvas)
		{
			int width = DocumentWidth > 0 ? (int)DocumentWidth : canvas.Bitmap.Width;
			int height = DocumentHeight > 0 ? (int)DocumentHeight : canvas.Bitmap.Height;
			using (var image = document.Draw(width, height))
			{
				for (int y = 0; y < image.Height; y++)
					for (int x = 0; x < image.Width; x++)
						canvas.Blend(x, y, image.GetPixel(x, y).ToArgb());
			}
		}
	}
}
