namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The hours during which an entry may be used.
    /// </summary>
    public enum TimeBasedConnectionUsageHours
    {
        None = 0,
        Custom = 1
    }
}
