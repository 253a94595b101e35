using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Sizes of images for the density of the display.
    /// </summary>
    public static class DpiManager
    {
        /// <summary>
        /// The size in pixels, on this display, of a size given for a baseline (160 dpi) display.
        /// </summary>
        public static int ScaleSize(int size)
        {
            return (int)Math.Round(size * Android.App.Application.Context.Resources.DisplayMetrics.Density);
        }
    }
}
