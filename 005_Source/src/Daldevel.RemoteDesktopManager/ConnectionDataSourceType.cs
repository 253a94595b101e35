namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionDataSourceType
    {
        SQLServer,
        MySQL,
        ODBC
    }
}
