// Stand-in for the Dropbox .NET SDK's route error (Dropbox.Api is not served here).
using System;

namespace Dropbox.Api
{
    /// <summary>
    /// A Dropbox route answered with an error of the given kind.
    /// </summary>
    public class ApiException<TError> : Exception
    {
        public ApiException(TError errorResponse, string message)
            : base(message)
        {
            this.ErrorResponse = errorResponse;
        }

        public TError ErrorResponse { get; }
    }
}
