namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IApplicationService
    {
        string ApplicationName { get; }

        bool IsInternetConnected { get; }
    }
}
