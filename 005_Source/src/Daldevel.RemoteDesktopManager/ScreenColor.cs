namespace Daldevel.RemoteDesktopManager
{
    public enum ScreenColor
    {
        COLORDEPTH_8,
        COLORDEPTH_15,
        COLORDEPTH_16,
        COLORDEPTH_24,
        COLORDEPTH_32
    }
}
