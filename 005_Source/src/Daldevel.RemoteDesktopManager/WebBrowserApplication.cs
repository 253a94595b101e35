namespace Daldevel.RemoteDesktopManager
{
    public enum WebBrowserApplication
    {
        Default,
        DefaultWebBrowser,
        None,
        WebBrowserControl,
        Chrome,
        Firefox,
        Opera,
        Safari
    }
}
