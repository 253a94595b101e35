namespace Daldevel.RemoteDesktopManager
{
    public enum SyncConnectionType
    {
        SynologyDrive
    }
}
