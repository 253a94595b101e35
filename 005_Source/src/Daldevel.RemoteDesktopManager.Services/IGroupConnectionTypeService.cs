namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IGroupConnectionTypeService
    {
    }
}
