namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IFileService
    {
    }
}
