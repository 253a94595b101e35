namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The format of a secure note.
    /// </summary>
    public enum SecureNoteType
    {
        Standard = 0
    }
}
