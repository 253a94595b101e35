namespace Daldevel.RemoteDesktopManager
{
    public enum RDPVideoPlaybackMode
    {
        None
    }
}
