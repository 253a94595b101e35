namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IDropBoxService
    {
    }
}
