// Stand-in for the Dropbox.Api SDK (not served by the package registry). Dropbox cannot be reached from this build:
// every request fails with a WebException, as when the network is down.
using System.Net;
using System.Threading.Tasks;

namespace Dropbox.Api
{
    /// <summary>
    /// The answer of every request: Dropbox cannot be reached.
    /// </summary>
    internal static class DropboxUnavailable
    {
        public static Task<T> Fail<T>()
        {
            return Task.FromException<T>(new WebException("Dropbox cannot be reached.", WebExceptionStatus.ConnectFailure));
        }
    }
}
