namespace Daldevel.RemoteDesktopManager
{
    public enum SaveResult
    {
        Error,
        Success,
        Failure,
        Ok,
        OK,
        Data_Saved,
        NotFound,
        DataNotFound,
        Forbidden,
        ForbiddenAccess,
        AccessDenied,
        NoRight,
        Invalid,
        InvalidInputData,
        Exception,
        AttachmentMaximumSize,
        AlreadyExist,
        InvalidEntity,
        LicenseExpired,
        MaxSessionReached,
        UserLoginEmailAlreadyExists
    }
}
