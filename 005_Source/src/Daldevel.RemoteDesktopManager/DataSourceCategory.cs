namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The kind of storage of a data source.
    /// </summary>
    public enum DataSourceCategory
    {
        Unknown = 0,
        Advanced = 1,
        Database = 2,
        File = 3,
        NetworkDrive = 4,
        Other = 5,
        SQL = 6,
        Session = 7
    }
}
