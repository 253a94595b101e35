// Stand-in for the Windows Azure storage client library (Microsoft.WindowsAzure.StorageClient, not on NuGet): the
// kind of failure of a storage request.
namespace Microsoft.WindowsAzure.StorageClient
{
    public enum StorageErrorCode
    {
        None = 0,
        Timeout = 1
    }
}
