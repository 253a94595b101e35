// Stand-in for the LastPass client library's login error (the library is not available).
using System;

namespace Daldevel.LastPassManagement
{
    /// <summary>
    /// The LastPass login failed, for the given reason.
    /// </summary>
    public class LoginException : Exception
    {
        public LoginException(FailureReason reason, string message, Exception innerException = null)
            : base(message, innerException)
        {
            this.Reason = reason;
        }

        public enum FailureReason
        {
            InvalidUserName,
            InvalidPassword,
            InvalidGoogleAuthenticatorCode,
            InvalidYubiKeyCode,
            OutOfBandAuthenticationRequired,
            OutOfBandAuthenticationFailed,
            OtherError,
            UnknownError,
            UnsupportedFeature,
            UnknownResponseSchema,
            InvalidResponse,
            WebException
        }

        public FailureReason Reason { get; }
    }
}
