// Stand-in for the maker's online-service client library (not available).
using Daldevel.IdentityModel;

namespace Daldevel.Cloud.ApiWrapper
{
    /// <summary>
    /// The result of a sign-in to the online account: who signed in and the tokens to call the service with.
    /// </summary>
    public class DaldevelLoginCredentials
    {
        public DaldevelLoginCredentials(string userName, string accessToken, string refreshToken, string serialNumber, DaldevelAuthenticationContext authenticationContext)
        {
            this.UserName = userName;
            this.BearerToken = accessToken;
            this.RefreshToken = refreshToken;
            this.SerialNumber = serialNumber;
            this.AuthenticationContext = authenticationContext;
        }

        public DaldevelAuthenticationContext AuthenticationContext { get; }

        /// <summary>The access token sent with each request; a refresh replaces it.</summary>
        public string BearerToken { get; set; }

        public string RefreshToken { get; set; }

        public string SerialNumber { get; }

        public string UserName { get; }
    }
}
