// Stand-in for PasswordManagerAccess's refusal error (the library is not on NuGet).
using System;

namespace PasswordManagerAccess.Common
{
    /// <summary>
    /// The service refused the user name, password or key; <see cref="Code"/> says which ("unknown_user",
    /// "wrong_password", "wrong_key", or the service's own code).
    /// </summary>
    public class BadCredentialsException : Exception
    {
        public BadCredentialsException(string code, string message)
            : base(message)
        {
            this.Code = code;
        }

        public string Code { get; }
    }
}
