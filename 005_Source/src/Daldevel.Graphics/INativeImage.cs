using Android.Graphics;

namespace Daldevel.Graphics
{
    /// <summary>
    /// An image drawn from a bitmap of the platform.
    /// </summary>
    public interface INativeImage
    {
        Bitmap NativeImage { get; }
    }
}
