namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IConsoleService
    {
    }
}
