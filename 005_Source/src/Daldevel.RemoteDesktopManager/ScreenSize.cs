namespace Daldevel.RemoteDesktopManager
{
    public enum ScreenSize
    {
        Default,
        Custom
    }
}
