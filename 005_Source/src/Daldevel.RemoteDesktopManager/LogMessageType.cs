namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The severity of a message of the data source log.
    /// </summary>
    public enum LogMessageType
    {
        Information = 0
    }
}
