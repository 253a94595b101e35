namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionIsAvailable
    {
        None,
        Online,
        Offline,
        Isnt_Configured
    }
}
