namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IOnePasswordService
    {
    }
}
