namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IDaldevelHubService
    {
    }
}
