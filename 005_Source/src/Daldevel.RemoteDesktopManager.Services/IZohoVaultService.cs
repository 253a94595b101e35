namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IZohoVaultService
    {
    }
}
