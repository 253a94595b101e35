using System.Collections.Generic;

namespace Core.Graphics
{
    /// <summary>
    /// The images of an image list, by index.
    /// </summary>
    public class ImageCollection : List<IImage>
    {
    }
}
