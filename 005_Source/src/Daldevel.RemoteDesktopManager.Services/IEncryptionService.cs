namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IEncryptionService
    {
    }
}
