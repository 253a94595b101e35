namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IBackupService
    {
    }
}
