namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IManifestService
    {
    }
}
