namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IPingService
    {
        string ResolveHostIP(string hostname);
    }
}
