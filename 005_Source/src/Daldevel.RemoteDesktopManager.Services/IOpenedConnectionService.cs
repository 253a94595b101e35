namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IOpenedConnectionService
    {
    }
}
