namespace Daldevel.RemoteDesktopManager
{
    public enum UserHasAccessMode
    {
        Normal
    }
}
