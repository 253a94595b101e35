namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class RoleSaveModel
    {
        public RoleEntity[] Roles { get; set; }

        public SaveRoleElement SavedElement { get; set; }
    }
}
