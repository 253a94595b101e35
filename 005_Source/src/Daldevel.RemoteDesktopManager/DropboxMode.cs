namespace Daldevel.RemoteDesktopManager
{
    public enum DropboxMode
    {
        SelectFile,
        ManualSync
    }
}
