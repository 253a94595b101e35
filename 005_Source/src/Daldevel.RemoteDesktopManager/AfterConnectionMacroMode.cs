namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The macro typed after an entry is opened.
    /// </summary>
    public enum AfterConnectionMacroMode
    {
        None = 0,
        Typing = 1,
        Custom = 2
    }
}
