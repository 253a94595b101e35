namespace Daldevel.RemoteDesktopManager
{
    public enum DataSourceSaveMode
    {
        Connections,
        Offline
    }
}
