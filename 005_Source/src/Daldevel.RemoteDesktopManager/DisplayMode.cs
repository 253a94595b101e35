namespace Daldevel.RemoteDesktopManager
{
    public enum DisplayMode
    {
        NewEdit
    }
}
