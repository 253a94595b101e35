namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the browser extension needs to know about an entry.
    /// </summary>
    public class BrowserExtensionMetaData
    {
        public string Url { get; set; }

        public string UserName { get; set; }
    }
}
