namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether the user may save (add, edit, delete) an entry.
    /// </summary>
    public class CanSaveResult
    {
        public bool Result { get; set; }
    }
}
