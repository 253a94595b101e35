namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IPMProService
    {
    }
}
