namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How a data source knows that its cached entries are still current: not cached, one stamp for all the entries,
    /// or one stamp per entry.
    /// </summary>
    public enum SessionCachingType
    {
        None = 0,
        Connection = 1,
        Intelligent = 2
    }
}
