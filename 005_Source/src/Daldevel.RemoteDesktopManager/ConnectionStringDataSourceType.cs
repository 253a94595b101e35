namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionStringDataSourceType
    {
        Odbc,
        Oracle,
        SqlFile,
        SqlAzure,
        Access
    }
}
