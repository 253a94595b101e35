using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The data source can't be reached: the connection is dropped and going offline is proposed.
    /// </summary>
    public class TryGoOfflineException : UserCancelConnectionException
    {
        public TryGoOfflineException()
        {
        }

        public TryGoOfflineException(string message)
            : base(message)
        {
        }

        public TryGoOfflineException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
