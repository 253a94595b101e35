namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Where the files of the local data sources are kept.
    /// </summary>
    public enum DataSourceLocation
    {
        ApplicationRoot = 3
    }
}
