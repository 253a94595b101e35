// Stand-in for the Dropbox .NET SDK (Dropbox.Api is not served here; no Dropbox server can be reached).
using System.Net.Http;
using System.Threading.Tasks;

namespace Dropbox.Api
{
    /// <summary>
    /// The answer of every call of the stand-in: a failed task, as when Dropbox can't be reached.
    /// </summary>
    internal static class DropboxUnreachable
    {
        public static Task<T> Fail<T>()
        {
            var task = new TaskCompletionSource<T>();
            task.SetException(new HttpRequestException("Dropbox can't be reached: its SDK is not available"));
            return task.Task;
        }
    }
}
