namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IConnectionOverrideService
    {
    }
}
