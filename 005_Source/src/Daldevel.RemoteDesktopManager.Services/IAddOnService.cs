namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IAddOnService
    {
    }
}
