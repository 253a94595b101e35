namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The LogMeIn settings of a <see cref="Connection"/>.
    /// </summary>
    public class LogMeInConnection
    {
        public WebBrowserApplication WebBrowserApplication { get; set; }
    }
}
