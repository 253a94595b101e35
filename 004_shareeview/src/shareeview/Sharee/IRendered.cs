namespace WaykView
{
    /// <summary>
    /// A viewer that draws through an IRenderer.
    /// </summary>
    public interface IRendered
    {
    }
}
