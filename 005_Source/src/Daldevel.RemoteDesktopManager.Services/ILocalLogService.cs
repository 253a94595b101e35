namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ILocalLogService
    {
    }
}
