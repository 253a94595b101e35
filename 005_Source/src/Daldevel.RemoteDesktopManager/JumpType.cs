namespace Daldevel.RemoteDesktopManager
{
    public enum JumpType
    {
        Default,
        Tunnel,
        Gateway
    }
}
