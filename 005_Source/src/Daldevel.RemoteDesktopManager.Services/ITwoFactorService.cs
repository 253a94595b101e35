namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ITwoFactorService
    {
    }
}
