namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// How the entry editor of the host is opened.
    /// </summary>
    public interface IConnectionEditorParameters
    {
    }
}
