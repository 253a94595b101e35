namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IRDMOService
    {
    }
}
