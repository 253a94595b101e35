using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The user canceled the connection to the data source.
    /// </summary>
    public class UserCancelConnectionException : Exception
    {
        public UserCancelConnectionException()
        {
        }

        public UserCancelConnectionException(string message)
            : base(message)
        {
        }

        public UserCancelConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
