namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IRootConnectionService
    {
    }
}
