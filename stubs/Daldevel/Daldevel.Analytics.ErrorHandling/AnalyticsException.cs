// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
using System;

namespace Daldevel.Analytics.ErrorHandling
{
    /// <summary>
    /// An event could not be sent; handed to the configured error handler.
    /// </summary>
    public class AnalyticsException : Exception
    {
        public AnalyticsException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
