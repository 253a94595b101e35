// Stand-in for the Hub interoperability library (not available).
using System;

namespace Daldevel.Hub.Interoperability.Exceptions
{
    /// <summary>
    /// A Hub request failed; <see cref="DetailedMessage"/> carries what the Hub answered.
    /// </summary>
    public class HubException : Exception
    {
        public HubException(string message, string detailedMessage, Exception innerException = null)
            : base(message, innerException)
        {
            this.DetailedMessage = detailedMessage;
        }

        public string DetailedMessage { get; }
    }
}
