// Stand-in for the Dropbox .NET SDK's download answer (Dropbox.Api is not served here).
using System.Threading.Tasks;

namespace Dropbox.Api.Stone
{
    public interface IDownloadResponse<T>
    {
        Task<byte[]> GetContentAsByteArrayAsync();
    }
}
