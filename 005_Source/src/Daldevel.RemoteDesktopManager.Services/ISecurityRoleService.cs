namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ISecurityRoleService
    {
    }
}
