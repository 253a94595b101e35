namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Where the TeamViewer manager database is.
    /// </summary>
    public enum TeamViewerManagerDatabaseType
    {
        Local = 0
    }
}
