namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What starts a macro or script of an entry.
    /// </summary>
    public enum ExecuteMacroScriptMode
    {
        FromAssociatedEvent = 0
    }
}
