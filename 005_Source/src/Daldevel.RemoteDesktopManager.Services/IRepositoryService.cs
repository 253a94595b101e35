namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IRepositoryService
    {
    }
}
