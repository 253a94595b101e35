namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ITrackingService
    {
    }
}
