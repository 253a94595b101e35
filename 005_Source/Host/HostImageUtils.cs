using System;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.IO;
using Android.Graphics;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Host
{
    /// <summary>
    /// The host's image conversions, on the Android bitmap that an image of the application wraps: the image encoded
    /// (PNG, or JPEG) as a data URI that HTML shows, and a copy scaled to a size.
    /// </summary>
    public class HostImageUtils : IImageUtilsService
    {
        public string ImageToBase64(IImage image, ImageFormat format)
        {
            var bitmap = image.ToNativeImage();
            if (bitmap == null)
            {
                return string.Empty;
            }

            var jpeg = format.Equals(ImageFormat.Jpeg);
            using (var stream = new MemoryStream())
            {
                bitmap.Compress(jpeg ? Bitmap.CompressFormat.Jpeg : Bitmap.CompressFormat.Png, 100, stream);
                return (jpeg ? "data:image/jpeg;base64," : "data:image/png;base64,") + Convert.ToBase64String(stream.ToArray());
            }
        }

        public IImage ResizeImage(IImage image, int width, int height)
        {
            var bitmap = image.ToNativeImage();
            return bitmap == null ? null : (Daldevel.Drawing.Image)Bitmap.CreateScaledBitmap(bitmap, width, height, true);
        }
    }
}
