using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The security of the data source could not be loaded for the user.
    /// </summary>
    public class UserSecurityConnectionException : Exception
    {
        public UserSecurityConnectionException(string message)
            : base(message)
        {
        }
    }
}
