namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IApplicationService
    {
        string ApplicationName { get; }

        bool IsInternetConnected { get; }

        int? InitializePhaseOne(string[] args);

        void InitializePhaseTwo(string[] args);
    }
}
