// Stand-in for the Dropbox.Api SDK (not served by the package registry). Dropbox cannot be reached from this build:
// every request fails with a WebException, as when the network is down.
using System.Threading.Tasks;

namespace Dropbox.Api.Files
{
    /// <summary>
    /// A downloaded file: its metadata and its content.
    /// </summary>
    public interface IDownloadResponse<TResponse>
    {
        Task<byte[]> GetContentAsByteArrayAsync();
    }
}
