/*
 * Helpers that produce Android drawables and bitmaps: rendering a drawable or SVG markup into a
 * new ARGB_8888 bitmap, turning an image or image name into a drawable, and looking up named
 * images with a fallback. CreateImageFromSVGContent and SvgToBitmap both write the latest SVG
 * bitmap into one static field shared by all callers.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Content;
using Android.Util;
using Com.Caverock.Androidsvg;
using Core.Graphics;
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager
{
    public static class ImageHelper
    {
        /// <summary>
        /// Holds the last bitmap made by SvgToBitmap or CreateImageFromSVGContent; after a failed
        /// parse through CreateImageFromSVGContent it becomes null.
        /// </summary>
        private static Bitmap _myBitmap;
        
        public static Bitmap ConvertDrawableToBitmap(Drawable drawable, int widthPixels, int heightPixels)
        {
            Bitmap mutableBitmap = Bitmap.CreateBitmap(widthPixels, heightPixels, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(mutableBitmap);
            // Bounds must match the bitmap size before drawing, or the drawable paints at whatever
            // bounds it had before.
            drawable.SetBounds(0, 0, widthPixels, heightPixels);
            drawable.Draw(canvas);

            return mutableBitmap;
        }

        public static Bitmap CreateImageFromSVGContent(string content, int size)
        {
            _myBitmap = ImageHelper.SvgToBitmap(global::Android.App.Application.Context.Resources, content, size);

            return _myBitmap;
        }

        public static Drawable GetNativeImage(Context context, IImage image)
        {
            return (Drawable)(image as Daldevel.Drawing.Image);
        }

        public static Drawable GetNativeImage(Context context, string imageName)
        {
            Drawable drawing = null;
            if (imageName != null)
            {
                // A BitmapDrawable built from a string decodes the file at that path, so imageName
                // is used as a file path here; a null name gives null.
                drawing = new BitmapDrawable(context.Resources, imageName);
            }

            return drawing;
        }

        public static Drawable GetNonSharedDrawable(Context context, int resource)
        {
            return ContextCompat.GetDrawable(context, resource);
        }

        public static IImage GetNonSharedImage(string imageName)
        {
            IImage image = Daldevel.Drawing.Image.ImageNamed(imageName);
            // Names that Image.ImageNamed can't resolve fall back to the small black placeholder,
            // so callers get that image instead of null.
            if(image == null)
                image = Managers.ImageResources.NoImageBlackSmall;
                
            return image;
        }

        public static Bitmap SvgToBitmap(Android.Content.Res.Resources res, string svgContent, int size)
        {
            try
            {
                SVG svg = SVG.GetFromString(svgContent);
                // Setting both document sizes to size scales the SVG onto the size-by-size bitmap
                // created next.
                svg.DocumentWidth = size;
                svg.DocumentHeight = size;
                _myBitmap = Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);
                Canvas canvasBitmap = new Canvas(_myBitmap);
                svg.RenderToCanvas(canvasBitmap);

                return _myBitmap;
            }
            catch (SVGParseException ex)
            {
                Daldevel.RemoteDesktopManager.Managers.LogManager.LogSilentErrorWithoutErrorHandling(ex);
            }
              
            return null;
        }
    }
}
