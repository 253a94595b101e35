namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// What the editor of an entry tells when it closes.
    /// </summary>
    public interface IConnectionEditorResult
    {
    }
}
