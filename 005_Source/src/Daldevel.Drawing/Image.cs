using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.Drawing
{
    /// <summary>
    /// An image of the application over an Android bitmap. An image given a name can be found again by that name
    /// (<see cref="ImageNamed"/>).
    /// </summary>
    public class Image : IBitmapWrapper, Daldevel.Graphics.INativeImage
    {
        private static readonly Dictionary<string, Image> NamedImages = new Dictionary<string, Image>();

        private string imageName;

        public Image(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; private set; }

        public Bitmap NativeImage
        {
            get { return Bitmap; }
        }

        public int Height
        {
            get { return Bitmap == null ? 0 : Bitmap.Height; }
        }

        public int Width
        {
            get { return Bitmap == null ? 0 : Bitmap.Width; }
        }

        public string ImageName
        {
            get { return imageName; }
            set
            {
                lock (NamedImages)
                {
                    Image named;
                    if (imageName != null && NamedImages.TryGetValue(imageName, out named) && named == this)
                    {
                        NamedImages.Remove(imageName);
                    }

                    imageName = value;
                    if (value != null)
                    {
                        NamedImages[value] = this;
                    }
                }
            }
        }

        /// <summary>
        /// The image last given this name, null if none.
        /// </summary>
        public static IImage ImageNamed(string name)
        {
            if (name == null)
            {
                return null;
            }

            lock (NamedImages)
            {
                Image image;
                return NamedImages.TryGetValue(name, out image) ? image : null;
            }
        }

        public static explicit operator Image(Bitmap bitmap)
        {
            return bitmap == null ? null : new Image(bitmap);
        }

        public static explicit operator Drawable(Image image)
        {
            return image == null || image.Bitmap == null ? null : new BitmapDrawable(Android.App.Application.Context.Resources, image.Bitmap);
        }
    }
}
