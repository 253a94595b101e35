using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// An image made from image data (<see cref="IBitmapWrapperFactory"/>), with its size in pixels.
    /// </summary>
    public interface IBitmapWrapper : IImage
    {
        int Height { get; }

        int Width { get; }
    }
}
