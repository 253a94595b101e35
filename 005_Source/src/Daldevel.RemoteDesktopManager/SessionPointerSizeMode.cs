namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The size of the mouse pointer drawn in a session.
    /// </summary>
    public enum SessionPointerSizeMode
    {
        Medium = 0
    }
}
