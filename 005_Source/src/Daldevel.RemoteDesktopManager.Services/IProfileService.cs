namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IProfileService
    {
        bool IsRemoteEnabled { get; }
    }
}
