namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How shortcut entries are marked in the lists.
    /// </summary>
    public enum ShortcutOverlayMode
    {
        Icon = 0
    }
}
