using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The login to the server was refused.
    /// </summary>
    public class RDMSLoginException : Exception
    {
        public RDMSLoginException(string message)
            : base(message)
        {
        }
    }
}
