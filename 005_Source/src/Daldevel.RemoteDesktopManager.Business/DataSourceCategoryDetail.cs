namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The precise kind of storage behind a data source.
    /// </summary>
    public enum DataSourceCategoryDetail
    {
        Cloud,
        Database,
        MonDrive,
        OfflineStorage,
        RDMSDataSource,
        SQLDatabase,
        Session_WebDAV
    }
}
