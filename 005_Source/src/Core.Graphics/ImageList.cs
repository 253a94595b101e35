namespace Core.Graphics
{
    /// <summary>
    /// A list of images the entry lists show by index.
    /// </summary>
    public class ImageList
    {
        public ImageCollection Images { get; } = new ImageCollection();
    }
}
