namespace Daldevel.RemoteDesktopManager
{
    public enum RDMODeleteResult
    {
        AccessDenied
    }
}
