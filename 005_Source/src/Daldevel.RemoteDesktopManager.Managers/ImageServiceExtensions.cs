using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Images of the image service looked up by the name the host gave them.
    /// </summary>
    public static class ImageServiceExtensions
    {
        /// <summary>The image of the private vault in the vault lists; null until the host has given an image that name.</summary>
        public static Image GetRepositoryPrivateVaultImage(this IImageService imageService, string name)
        {
            return Image.ImageNamed(name) as Image;
        }
    }
}
