// Stand-in for the Windows Azure storage client library (Microsoft.WindowsAzure.StorageClient, not on NuGet): the
// error of a storage request, with its kind.
using System;

namespace Microsoft.WindowsAzure.StorageClient
{
    public class StorageClientException : Exception
    {
        public StorageClientException(StorageErrorCode errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }

        public StorageErrorCode ErrorCode { get; }
    }
}
