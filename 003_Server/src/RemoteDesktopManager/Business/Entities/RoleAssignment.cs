namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class RoleAssignment
    {
    }
}
