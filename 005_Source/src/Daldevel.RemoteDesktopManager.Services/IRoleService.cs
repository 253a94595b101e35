namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IRoleService
    {
    }
}
