// Stand-in for the Hub interoperability library (not available): the sign-in a Hub connection uses, whose tokens
// the connection replaces when it refreshes them.
using System;

namespace Daldevel.Hub.Interoperability.Entities.Authentication
{
    public class LucidContext
    {
        public LucidContext(string clientID, LucidTokens tokens, string authority)
        {
            this.ClientID = clientID;
            this.Tokens = tokens ?? new LucidTokens();
            this.Authority = authority;
        }

        /// <summary>Raised when the tokens were replaced by a refresh.</summary>
        public event EventHandler OnUpdateLucidTokens;

        public string Authority { get; }

        public string ClientID { get; }

        public LucidTokens Tokens { get; }

        /// <summary>Keeps the tokens a refresh returned and tells the owner of the context.</summary>
        public void UpdateTokens(string accessToken, string refreshToken)
        {
            this.Tokens.AccessToken = accessToken;
            this.Tokens.RefreshToken = refreshToken;
            this.OnUpdateLucidTokens?.Invoke(this, EventArgs.Empty);
        }
    }
}
