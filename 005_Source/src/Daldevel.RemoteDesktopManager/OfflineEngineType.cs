namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The engine that stores the offline copy of a data source.
    /// </summary>
    public enum OfflineEngineType
    {
        Automatic = 0
    }
}
