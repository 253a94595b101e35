namespace Daldevel.RemoteDesktopManager
{
    public enum SecurityRoleDataSourceRight
    {
        DataSourceSettings
    }
}
