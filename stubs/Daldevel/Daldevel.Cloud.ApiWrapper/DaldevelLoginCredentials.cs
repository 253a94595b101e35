// Stand-in for the maker's online-service client library (not available).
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
            this.AccessToken = accessToken;
            this.RefreshToken = refreshToken;
            this.SerialNumber = serialNumber;
            this.AuthenticationContext = authenticationContext;
        }

        public string AccessToken { get; }

        public DaldevelAuthenticationContext AuthenticationContext { get; }

        public string RefreshToken { get; }

        public string SerialNumber { get; }

        public string UserName { get; }
    }
}
