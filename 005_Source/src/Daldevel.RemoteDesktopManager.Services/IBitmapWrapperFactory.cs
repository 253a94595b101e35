using System.IO;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Makes the host's bitmaps from image data (Kernel.BitmapWrapperFactory); registered by the host.
    /// </summary>
    public interface IBitmapWrapperFactory
    {
        IBitmapWrapper Create(Stream stream);
    }
}
