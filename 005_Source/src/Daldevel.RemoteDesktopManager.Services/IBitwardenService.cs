namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IBitwardenService
    {
    }
}
