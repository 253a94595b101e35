namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ILocalizationService
    {
    }
}
