/*
 * Exception thrown when the user picks Cancel during login, optionally wrapping an inner
 * exception.
 */
using System;

namespace Daldevel.TrueKeyManagement
{
    public class UserCancelledException : BaseException
    {
        public UserCancelledException(string message) : base(message)
        {
        }

        public UserCancelledException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
