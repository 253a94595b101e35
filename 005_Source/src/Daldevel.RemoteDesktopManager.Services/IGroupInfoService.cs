namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IGroupInfoService
    {
    }
}
