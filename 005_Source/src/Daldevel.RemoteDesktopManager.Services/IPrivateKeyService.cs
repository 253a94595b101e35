namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IPrivateKeyService
    {
    }
}
