namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IInstallationPathService
    {
    }
}
