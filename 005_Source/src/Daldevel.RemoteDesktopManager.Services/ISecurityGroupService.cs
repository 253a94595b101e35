namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ISecurityGroupService
    {
    }
}
