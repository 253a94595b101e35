namespace Daldevel.RemoteDesktopManager
{
    public enum VPNApplication
    {
        None,
        Custom,
        ExistingSession,
        ExistingSSH,
        OpenFortiClient,
        Pulse
    }
}
