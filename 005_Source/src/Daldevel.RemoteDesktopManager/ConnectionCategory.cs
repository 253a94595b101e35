namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionCategory
    {
        Unknow,
        WindowsServer
    }
}
