using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The request failed in a way that may succeed when retried.
    /// </summary>
    public class ActionFailedRetryException : Exception
    {
        public ActionFailedRetryException()
        {
        }
    }
}
