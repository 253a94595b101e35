namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionLogGridDateKind
    {
        CreateDateTime
    }
}
