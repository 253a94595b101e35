namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The status that clears the status of an entry.
    /// </summary>
    public static class ConnectionStatus
    {
        public const string None = "None";
    }
}
