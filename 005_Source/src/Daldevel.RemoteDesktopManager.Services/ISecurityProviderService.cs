namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ISecurityProviderService
    {
    }
}
