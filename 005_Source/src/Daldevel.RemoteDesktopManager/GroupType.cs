namespace Daldevel.RemoteDesktopManager
{
    public enum GroupType
    {
        SqlServer,
        DataSourceStoredCredential
    }
}
