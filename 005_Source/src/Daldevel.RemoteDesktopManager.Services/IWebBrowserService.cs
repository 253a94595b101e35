namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IWebBrowserService
    {
    }
}
