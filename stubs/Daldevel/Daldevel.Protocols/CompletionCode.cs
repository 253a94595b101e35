namespace Daldevel.Protocols
{
    public enum CompletionCode
    {
        Error = 0,
        Failure = 1,
        Success = 2,
        Ok = Success,
        Complete = Success,
        Done = Success,
        NotConnected = 3,
        ConnectionTimeOut,
        ServerNotFound,
        FileNotFound,
        ReferenceNotFound,
        PermissionDenied,
        PasswordAuthenticationRequired,
        CustomCodeAuthentificationWait,
        CustomCodeUnknownResult,
        FtpRnfrCmd_550
    }
}
