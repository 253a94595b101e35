namespace Daldevel.RemoteDesktopManager
{
    public enum LogConnectionType
    {
        ClientOnly = 1
    }
}
