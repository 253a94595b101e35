namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IConnectionTypeService
    {
    }
}
