namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How the description of an entry is written.
    /// </summary>
    public enum DescriptionMode
    {
        None = 0,
        Rtf = 1,
        Url = 2,
        Markdown = 3
    }
}
