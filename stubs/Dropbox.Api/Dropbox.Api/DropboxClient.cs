// Stand-in for the Dropbox .NET SDK's client (Dropbox.Api is not served here; no Dropbox server can be reached).
using Dropbox.Api.Files;
using Dropbox.Api.Users;

namespace Dropbox.Api
{
    /// <summary>
    /// A Dropbox client for a user's access token. Every call of the stand-in fails: Dropbox can't be reached.
    /// </summary>
    public class DropboxClient
    {
        public DropboxClient(string oauth2AccessToken)
        {
            this.Files = new FilesUserRoutes();
            this.Users = new UsersUserRoutes();
        }

        public FilesUserRoutes Files { get; }

        public UsersUserRoutes Users { get; }
    }
}
