/*
 * Copies the authorize endpoint, issuer, key set and token endpoint from an IdentityModel
 * DiscoveryDocumentResponse into read-only fields when constructed. Getters expose these fields,
 * so the values stay fixed after construction.
 */
using IdentityModel.Client;
using IdentityModel.Jwk;

namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
    public class Endpoints
    {
        readonly string _authorizeEndpoint;
        readonly string _issuer;
        readonly JsonWebKeySet _keySet;
        readonly string _tokenEndpoint;

        /// <summary>
        /// discovery must not be null, because its properties are read at once.
        /// </summary>
        public Endpoints(DiscoveryDocumentResponse discovery)
        {
            _keySet = discovery.KeySet;
            _authorizeEndpoint = discovery.AuthorizeEndpoint;
            _issuer = discovery.Issuer;
            _tokenEndpoint = discovery.TokenEndpoint;
        }

        public string AuthorizeEndpoint
        {
            get
            {
                return _authorizeEndpoint;
            }
        }

        public string Issuer
        {
            get
            {
                return _issuer;
            }
        }

        public JsonWebKeySet KeySet
        {
            get
            {
                return _keySet;
            }
        }

        public string TokenEndpoint
        {
            get
            {
                return _tokenEndpoint;
            }
        }
    }
}
