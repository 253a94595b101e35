namespace Daldevel.RemoteDesktopManager.Services
{
    public interface INameIDService
    {
    }
}
