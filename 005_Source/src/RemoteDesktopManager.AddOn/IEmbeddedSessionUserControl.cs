namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The view of an add-on session opened inside the application.
    /// </summary>
    public interface IEmbeddedSessionUserControl
    {
    }
}
