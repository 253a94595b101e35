namespace Daldevel.RemoteDesktopManager
{
    public enum VPNApplication
    {
        None,
        Custom,
        ExistingSession,
        ExistingSSH,
        OpenFortiClient,
        Pulse,
        VPNClient,
        RDMGateway,
        InShell,
        Script,
        VPNLinuxClient,
        LocalScript,
        WebConsole,
        SSHJumpHost,
        ExistingGateway,
        SSHNative,
        SonicWall,
        Cisco,
        Microsoft,
        Apple,
        JumpHost,
        AddOn
    }
}
