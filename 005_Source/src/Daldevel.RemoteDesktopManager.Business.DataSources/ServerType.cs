namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The kind of server a database data source runs on.
    /// </summary>
    public enum ServerType
    {
        Database,
        SqlServerDatabase
    }
}
