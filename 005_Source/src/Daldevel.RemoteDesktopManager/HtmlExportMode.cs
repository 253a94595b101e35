namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What an HTML export of the entries shows.
    /// </summary>
    public enum HtmlExportMode
    {
        NoSecrets = 1
    }
}
