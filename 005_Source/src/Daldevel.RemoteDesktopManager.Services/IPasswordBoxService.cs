namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IPasswordBoxService
    {
    }
}
