namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ICountryService
    {
    }
}
