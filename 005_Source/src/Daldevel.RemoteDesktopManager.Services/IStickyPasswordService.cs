namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IStickyPasswordService
    {
    }
}
