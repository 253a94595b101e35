namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who has a data source right: the default, everyone, no one, or the given roles.
    /// </summary>
    public class PermissionDataSourceSecurityRoleInfo
    {
        public PermissionDataSourceSecurityRoleInfo(SecurityRoleDataSourceRight right)
        {
            this.Right = right;
        }

        public SecurityRoleOverride Override { get; set; }

        public SecurityRoleDataSourceRight Right { get; }

        public string[] Roles { get; set; }

        public DataSourcePermission ToPermission()
        {
            return new DataSourcePermission
            {
                Right = this.Right,
                Override = this.Override,
                Roles = this.Roles
            };
        }
    }
}
