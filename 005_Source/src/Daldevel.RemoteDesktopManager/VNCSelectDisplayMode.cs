namespace Daldevel.RemoteDesktopManager
{
    public enum VNCSelectDisplayMode
    {
        Embedded = 3
    }
}
