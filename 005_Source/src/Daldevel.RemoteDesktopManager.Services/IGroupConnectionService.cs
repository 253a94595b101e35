namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IGroupConnectionService
    {
    }
}
