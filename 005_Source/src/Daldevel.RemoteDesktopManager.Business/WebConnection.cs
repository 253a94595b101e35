namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The web browser settings handed to the web browser service with a <see cref="Connection"/>.
    /// </summary>
    public class WebConnection
    {
    }
}
