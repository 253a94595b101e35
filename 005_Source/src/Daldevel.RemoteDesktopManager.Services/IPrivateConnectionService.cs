namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IPrivateConnectionService
    {
    }
}
