using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The data source must go offline.
    /// </summary>
    public class GoOfflineException : Exception
    {
        public GoOfflineException()
        {
        }

        public GoOfflineException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// When true, the data source goes offline without asking the user.
        /// </summary>
        public bool DisablePrompt { get; set; }
    }
}
