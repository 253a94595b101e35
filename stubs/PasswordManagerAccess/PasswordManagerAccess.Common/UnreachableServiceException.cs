// Stand-in for PasswordManagerAccess's network errors (the library is not on NuGet).
using System;

namespace PasswordManagerAccess.Common
{
    /// <summary>
    /// Thrown by the stand-in clients: the password manager's service can't be reached from here.
    /// </summary>
    public class UnreachableServiceException : Exception
    {
        public UnreachableServiceException(string service)
            : base(service + " can't be reached: its client library is not available")
        {
        }
    }
}
