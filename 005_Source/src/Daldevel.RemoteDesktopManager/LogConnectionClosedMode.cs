namespace Daldevel.RemoteDesktopManager
{
    public enum LogConnectionClosedMode
    {
        Unknown
    }
}
