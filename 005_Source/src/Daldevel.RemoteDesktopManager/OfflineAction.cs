namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The change of an entry made offline, to be sent to the data source.
    /// </summary>
    public enum OfflineAction
    {
        None = 0,
        Added = 1,
        Create = Added,
        Update = 2,
        Delete = 3,
        Deleted = Delete
    }
}
