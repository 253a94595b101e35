namespace Daldevel.RemoteDesktopManager
{
    public enum SyncConnectionType
    {
        SynologyDrive,
        EC2
    }
}
