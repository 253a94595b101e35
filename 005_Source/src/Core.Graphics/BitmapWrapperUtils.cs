using System.IO;
using Daldevel.RemoteDesktopManager;

namespace Core.Graphics
{
    /// <summary>
    /// Makes images from image data, with the bitmap factory of the host.
    /// </summary>
    public static class BitmapWrapperUtils
    {
        public static IImage FromStream(Stream stream)
        {
            return stream == null ? null : Kernel.BitmapWrapperFactory.Create(stream);
        }
    }
}
