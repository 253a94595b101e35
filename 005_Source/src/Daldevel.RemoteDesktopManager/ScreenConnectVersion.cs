namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The ScreenConnect version sessions are opened with.
    /// </summary>
    public enum ScreenConnectVersion
    {
        Version20xx = 2
    }
}
