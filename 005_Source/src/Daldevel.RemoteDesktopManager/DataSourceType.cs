namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The type of a data source.
    /// </summary>
    public enum DataSourceType
    {
        XML = 0,
        SQLite = 1,
        SQLServer = 2,
        MySQL = 3,
        MariaDB = 4,
        RDMS = 5,
        DODB = 6,
        DaldevelOnline = 7,
        DaldevelHub = 8,
        RemoteDesktopManagerVault = 9,
        DropBox = 10,
        S3 = 11,
        WebDAV = 12,
        Database = 13,
        Demo = 14,
        ODBC = 15
    }
}
