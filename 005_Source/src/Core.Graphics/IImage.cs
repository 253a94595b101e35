namespace Core.Graphics
{
    /// <summary>
    /// An image of the application, known by its name.
    /// </summary>
    public interface IImage
    {
        string ImageName { get; }
    }
}
