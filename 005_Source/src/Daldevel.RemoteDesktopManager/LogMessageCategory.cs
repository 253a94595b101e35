namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The category of a message of the data source log.
    /// </summary>
    public enum LogMessageCategory
    {
        ServerEvent = 0
    }
}
