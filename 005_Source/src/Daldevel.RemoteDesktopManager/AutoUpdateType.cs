namespace Daldevel.RemoteDesktopManager
{
    public enum AutoUpdateType
    {
        UpdateCheck
    }
}
