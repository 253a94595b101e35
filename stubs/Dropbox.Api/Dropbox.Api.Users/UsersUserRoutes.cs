// Stand-in for the Dropbox .NET SDK's user routes (Dropbox.Api is not served here).
using System.Threading.Tasks;

namespace Dropbox.Api.Users
{
    /// <summary>
    /// The user calls.
    /// </summary>
    public class UsersUserRoutes
    {
        private readonly DropboxTransport transport;

        internal UsersUserRoutes(DropboxTransport transport)
        {
            this.transport = transport;
        }

        public async Task<FullAccount> GetCurrentAccountAsync()
        {
            await this.transport.Call<object>("users/get_current_account", null, false);
            return new FullAccount();
        }
    }
}
