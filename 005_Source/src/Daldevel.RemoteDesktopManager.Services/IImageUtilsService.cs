using System.Drawing.Imaging;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Image conversions of the host platform (Kernel.ImageUtilsService); registered by the host.
    /// </summary>
    public interface IImageUtilsService
    {
        string ImageToBase64(Core.Graphics.IImage image, ImageFormat format);

        Core.Graphics.IImage ResizeImage(Core.Graphics.IImage image, int width, int height);
    }
}
