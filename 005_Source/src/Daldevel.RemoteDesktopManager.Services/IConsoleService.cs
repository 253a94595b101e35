namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IConsoleService
    {
        void Reset();

        int? Run(string[] args);
    }
}
