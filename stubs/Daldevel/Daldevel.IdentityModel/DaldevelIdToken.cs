// Stand-in for the maker's identity library (not available): reads the claims of an OpenID Connect ID token.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.WebAuthentication;
using Newtonsoft.Json.Linq;

namespace Daldevel.IdentityModel
{
    /// <summary>
    /// The claims of an ID token (a JWT) issued for this application.
    /// </summary>
    public class DaldevelIdToken
    {
        private readonly Dictionary<string, string> claims;

        private DaldevelIdToken(Dictionary<string, string> claims)
        {
            this.claims = claims;
        }

        /// <summary>
        /// Reads the token's claims. Returns null when the token is malformed, was issued for another client
        /// or has expired. The signature is not checked here: the token comes straight from the token endpoint over TLS.
        /// </summary>
        public static DaldevelIdToken ParseIdentityToken(string identityToken, string clientID, Endpoints endpoints)
        {
            if (string.IsNullOrEmpty(identityToken))
            {
                return null;
            }

            string[] parts = identityToken.Split('.');
            if (parts.Length < 2)
            {
                return null;
            }

            JObject payload;
            try
            {
                payload = JObject.Parse(Encoding.UTF8.GetString(FromBase64Url(parts[1])));
            }
            catch (Exception)
            {
                return null;
            }

            var claims = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, JToken> claim in payload)
            {
                claims[claim.Key] = claim.Value.Type == JTokenType.Array ? string.Join(" ", claim.Value.Values<string>()) : claim.Value.ToString();
            }

            if (!string.IsNullOrEmpty(clientID))
            {
                JToken audience = payload["aud"];
                bool forClient = audience != null && (audience.Type == JTokenType.Array
                    ? Array.IndexOf(audience.Values<string>().ToArray(), clientID) >= 0
                    : string.Equals(audience.ToString(), clientID, StringComparison.Ordinal));
                if (!forClient)
                {
                    return null;
                }
            }

            JToken expiration = payload["exp"];
            if (expiration != null && expiration.Type == JTokenType.Integer
                && DateTimeOffset.FromUnixTimeSeconds(expiration.Value<long>()) < DateTimeOffset.UtcNow)
            {
                return null;
            }

            return new DaldevelIdToken(claims);
        }

        /// <summary>
        /// The value of the claim, or null when the token does not have it.
        /// </summary>
        public string GetClaim(string name)
        {
            string value;
            return name != null && this.claims.TryGetValue(name, out value) ? value : null;
        }

        private static byte[] FromBase64Url(string value)
        {
            string base64 = value.Replace('-', '+').Replace('_', '/');
            switch (base64.Length % 4)
            {
                case 2:
                    base64 += "==";
                    break;
                case 3:
                    base64 += "=";
                    break;
            }

            return Convert.FromBase64String(base64);
        }
    }
}
