using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A custom image offered to the entries, in its two sizes.
    /// </summary>
    public class CustomImageSet
    {
        public string ImageMD5 { get; set; }

        public string ImageName { get; set; }

        public IImage LargeImage { get; set; }

        public IImage SmallImage { get; set; }

        public string SvgImagePath { get; set; }
    }
}
