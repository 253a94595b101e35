using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// What is done with an exception the application did not expect.
    /// </summary>
    public static partial class ErrorManager
    {
        /// <summary>
        /// Handles an exception; true when nothing more is to be done with it (the user cancelled, or the connection to the
        /// data source was dealt with), false when it was only logged.
        /// </summary>
        public static bool HandleError(Exception exception)
        {
            if (exception == null)
            {
                return true;
            }

            if (exception.IsException<UserCancelConnectionException>() && !exception.IsException<TryGoOfflineException>())
            {
                return true;
            }

            if (exception.IsException<AdalUserMismatchConnectionException>() || exception.IsException<DisconnectConnectionException>() || exception.IsException<TryGoOfflineException>())
            {
                ProcessConnectionException(ConnectionManager.DataSource, exception);
                return true;
            }

            LogManager.LogError(exception);
            return false;
        }
    }
}
