namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IUserService
    {
    }
}
