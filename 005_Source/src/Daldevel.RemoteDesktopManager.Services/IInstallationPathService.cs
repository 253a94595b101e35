namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IInstallationPathService
    {
        string GetFullPathForApplication(string name);
    }
}
