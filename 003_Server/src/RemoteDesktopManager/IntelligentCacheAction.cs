namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What the intelligent cache does with an entry read from the data source.
    /// </summary>
    public enum IntelligentCacheAction
    {
        Nothing = 0,
        Unchanged = 1,
        Cache = 2,
        Close = 3,
        RemoveFromCache = 4
    }
}
