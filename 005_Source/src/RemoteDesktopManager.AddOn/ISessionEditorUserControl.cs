namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The editor of the properties of an add-on session.
    /// </summary>
    public interface ISessionEditorUserControl
    {
    }
}
