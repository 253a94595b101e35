namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IConnectionStringService
    {
    }
}
