// Stand-in for the Hub interoperability library (not available).
using System;

namespace Daldevel.Hub.Interoperability.Exceptions
{
    /// <summary>
    /// The Hub refused the master key.
    /// </summary>
    public class InvalidMasterKeyHubException : HubException
    {
        public InvalidMasterKeyHubException(string detailedMessage, Exception innerException = null)
            : base("Invalid master key.", detailedMessage, innerException)
        {
        }
    }
}
