// Stand-in for the Dropbox .NET SDK's user routes (Dropbox.Api is not served here; no Dropbox server can be reached).
using System.Threading.Tasks;

namespace Dropbox.Api.Users
{
    /// <summary>
    /// The user calls: each fails, Dropbox can't be reached.
    /// </summary>
    public class UsersUserRoutes
    {
        public Task<FullAccount> GetCurrentAccountAsync()
        {
            return DropboxUnreachable.Fail<FullAccount>();
        }
    }
}
