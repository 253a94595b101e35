namespace Daldevel.RemoteDesktopManager
{
    public enum RDMOSaveBackupResult
    {
        Error,
        AccessDenied,
        Success,
        Expired
    }
}
