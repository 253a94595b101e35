namespace Daldevel.RemoteDesktopManager
{
    public enum VNCType
    {
        VNCViewer = 0,
        Flexvdi = 2
    }
}
