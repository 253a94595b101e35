namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IUpdateService
    {
    }
}
