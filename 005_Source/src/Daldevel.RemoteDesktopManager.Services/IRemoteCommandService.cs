namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IRemoteCommandService
    {
    }
}
