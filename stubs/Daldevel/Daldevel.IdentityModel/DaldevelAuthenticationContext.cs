// Stand-in for the maker's identity library (not available): what a sign-in to the online account is made with.
using System.Net;

namespace Daldevel.IdentityModel
{
    /// <summary>
    /// The identity server, the client registered there and the browser the user signs in with.
    /// </summary>
    public class DaldevelAuthenticationContext
    {
        public DaldevelAuthenticationContext(IDaldevelAuthenticationBrowser browser, string authority, string redirectUri, string clientID, string[] scope)
        {
            this.Browser = browser;
            this.Authority = authority;
            this.RedirectUri = redirectUri;
            this.ClientID = clientID;
            this.Scope = scope;
        }

        public string Authority { get; }

        public IDaldevelAuthenticationBrowser Browser { get; }

        public string ClientID { get; }

        /// <summary>Shows the sign-in page even when a session cookie would sign the user in.</summary>
        public bool ForcePrompt { get; set; }

        public string RedirectUri { get; }

        public string[] Scope { get; }

        /// <summary>The proxy the identity server is reached through; null for the system one.</summary>
        public IWebProxy WebProxy { get; set; }
    }
}
