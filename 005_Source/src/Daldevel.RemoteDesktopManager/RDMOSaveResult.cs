namespace Daldevel.RemoteDesktopManager
{
    public enum RDMOSaveResult
    {
        Error = (int)SaveResult.Error,
        Success = (int)SaveResult.Success,
        NotFound = (int)SaveResult.NotFound,
        Forbidden = (int)SaveResult.Forbidden,
        InvalidEntity = (int)SaveResult.Invalid,
        AlreadyExist = 100,
        LicenseExpired,
        MaxSessionReached
    }
}
