namespace Daldevel.RemoteDesktopManager
{
    public enum RDMODeleteResult
    {
        AccessDenied,
        Success,
        Error
    }
}
