namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IRDMSService
    {
    }
}
