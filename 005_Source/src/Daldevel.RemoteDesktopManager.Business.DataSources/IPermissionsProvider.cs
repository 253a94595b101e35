namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The permissions of a data source (rights given to roles), as edited and saved with <see cref="BaseConnectionDataSource.SavePermissions"/>.
    /// </summary>
    public interface IPermissionsProvider
    {
        DataSourcePermission[] Permissions { get; set; }
    }
}
