namespace Daldevel.RemoteDesktopManager
{
    public enum RDMOSaveResult
    {
        Error = (int)SaveResult.Error,
        Success = (int)SaveResult.Success,
        NotFound = (int)SaveResult.NotFound,
        Forbidden = (int)SaveResult.Forbidden,
        InvalidEntity = (int)SaveResult.InvalidEntity,
        AlreadyExist = (int)SaveResult.AlreadyExist,
        LicenseExpired = (int)SaveResult.LicenseExpired,
        MaxSessionReached = (int)SaveResult.MaxSessionReached
    }
}
