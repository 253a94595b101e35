namespace Daldevel.RemoteDesktopManager
{
    public enum AlternateHostMode
    {
        Default,
        Ask,
        FirstOnline,
        FirstOnlineAndRecheckOnError
    }
}
