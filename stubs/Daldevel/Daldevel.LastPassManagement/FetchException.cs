// Stand-in for the LastPass client library's download error (the library is not available).
using System;

namespace Daldevel.LastPassManagement
{
    /// <summary>
    /// The vault could not be downloaded; the cause (often a WebException) is the inner exception.
    /// </summary>
    public class FetchException : Exception
    {
        public FetchException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
