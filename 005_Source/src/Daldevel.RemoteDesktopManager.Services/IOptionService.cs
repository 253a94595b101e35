namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IOptionService
    {
    }
}
