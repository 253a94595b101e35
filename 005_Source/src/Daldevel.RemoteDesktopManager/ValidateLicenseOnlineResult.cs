namespace Daldevel.RemoteDesktopManager
{
    public enum ValidateLicenseOnlineResult
    {
        Error,
        Fail,
        Exists,
        Overlap
    }
}
