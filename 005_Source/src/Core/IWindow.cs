namespace Core
{
    /// <summary>
    /// A window of the host application (the owner of a dialog).
    /// </summary>
    public interface IWindow
    {
    }
}
