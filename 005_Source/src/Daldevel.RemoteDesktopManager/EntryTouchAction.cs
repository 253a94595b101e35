namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What a touch on an entry does.
    /// </summary>
    public enum EntryTouchAction
    {
        Open = 0
    }
}
