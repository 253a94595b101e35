// Stand-in for the PasswordBox client library's login error (the library is not available).
using System;

namespace Daldevel.PasswordBoxManagement
{
    /// <summary>
    /// The PasswordBox login failed, for the given reason.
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
            BadCredentials,
            DifferentUser,
            InvalidResponse,
            Unknown
        }

        public FailureReason Reason { get; }
    }
}
