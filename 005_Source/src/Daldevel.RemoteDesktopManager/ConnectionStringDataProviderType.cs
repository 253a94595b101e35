namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionStringDataProviderType
    {
        Odbc,
        OleDB,
        Oracle,
        Sql
    }
}
