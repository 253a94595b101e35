namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IOfflineService
    {
        bool IsOffline { get; }

        void SetUserOverrides(string content);
    }
}
