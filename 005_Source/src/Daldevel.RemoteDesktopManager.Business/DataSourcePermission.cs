namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A right on the data source and the roles granted it (or the override that applies).
    /// </summary>
    public class DataSourcePermission
    {
        public SecurityRoleOverride Override { get; set; }

        public SecurityRoleDataSourceRight Right { get; set; }

        public string[] Roles { get; set; }
    }
}
