namespace Daldevel.RemoteDesktopManager
{
    public enum BackupConnectionType
    {
        Undefined,
        OnlineBackup,
        FileExport,
        HtmlExport
    }
}
