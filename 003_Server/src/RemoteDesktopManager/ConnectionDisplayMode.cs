namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionDisplayMode
    {
        Default = 0,
        Embedded = 1,
        EmbeddedWindow = 2,
        External,
        FullScreen,
        ForceFullScreen,
        EmbeddedTab,
        EmbeddedMaximized,
        AttachedToWallpaper
    }
}
