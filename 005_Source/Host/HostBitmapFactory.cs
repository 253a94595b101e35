using System.IO;
using Android.Graphics;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Host
{
    /// <summary>
    /// The host's bitmaps: image data (an entry's own image) decoded into a bitmap, as the Android app makes them.
    /// </summary>
    public class HostBitmapFactory : IBitmapWrapperFactory
    {
        public IBitmapWrapper Create(Stream stream)
        {
            return new Daldevel.Drawing.Image(BitmapFactory.DecodeStream(stream));
        }
    }
}
