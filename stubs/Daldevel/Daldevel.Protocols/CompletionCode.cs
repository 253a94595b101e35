// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// How a command of the protocols library ended. Success is 0: callers compare the code with 0.
    /// </summary>
    public enum CompletionCode
    {
        Success = 0,
        Ok = Success,
        Complete = Success,
        Done = Success,
        Error = 1,
        Failure = 2,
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
