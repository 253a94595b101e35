// Stand-in for the Dropbox .NET SDK's client (Dropbox.Api is not served here).
using System;
using Dropbox.Api.Files;
using Dropbox.Api.Users;

namespace Dropbox.Api
{
    /// <summary>
    /// A Dropbox client for a user's access token.
    /// </summary>
    public class DropboxClient
    {
        public DropboxClient(string oauth2AccessToken)
        {
            var transport = new DropboxTransport(oauth2AccessToken);
            this.Files = new FilesUserRoutes(transport);
            this.Users = new UsersUserRoutes(transport);
        }

        /// <summary>
        /// The address that serves Dropbox's API v2 (its routes under "2/"); unset, every call fails as when Dropbox
        /// can't be reached.
        /// </summary>
        public static Uri BaseAddress { get; set; }

        public FilesUserRoutes Files { get; }

        public UsersUserRoutes Users { get; }
    }
}
