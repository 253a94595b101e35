namespace Daldevel.RemoteDesktopManager
{
    public enum BackupConnectionType
    {
        Undefined
    }
}
