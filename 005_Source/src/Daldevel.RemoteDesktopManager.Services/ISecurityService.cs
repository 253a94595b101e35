namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ISecurityService
    {
    }
}
