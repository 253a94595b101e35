using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business.Entities;
using IdentityModel.Client;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Sign-in to the server with Azure AD. The interactive Microsoft sign-in is an outside service that is not part
    /// of this code: the manager knows whether the server asks for it, and no sign-in ever succeeds here.
    /// </summary>
    public static class AzureAuthManager
    {
        private static WebServerInfo _serverInfo;

        /// <summary>
        /// The tokens of the last successful sign-in; null when signed out.
        /// </summary>
        public static TokenResponse AuthResult { get; private set; }

        /// <summary>
        /// Whether the server uses Azure AD authentication.
        /// </summary>
        public static bool Valid => _serverInfo != null && _serverInfo.AuthenticationWithAzureAD;

        /// <summary>
        /// Prepares the sign-in for the server.
        /// </summary>
        /// <param name="serverInfo">The server.</param>
        /// <param name="cacheDirectory">The folder of the token cache.</param>
        /// <param name="forceLogin">Forgets the previous sign-in.</param>
        public static void Initialize(WebServerInfo serverInfo, string cacheDirectory, bool forceLogin)
        {
            _serverInfo = serverInfo;
            if (forceLogin)
            {
                AuthResult = null;
            }
        }

        /// <summary>
        /// Signs the user in; returns the user name signed in, empty when the sign-in did not happen.
        /// </summary>
        public static Task<string> Authenticate(string userName)
        {
            LogManager.LogInfo("Azure AD sign-in requested for " + userName + ": the Microsoft sign-in is not available");
            AuthResult = null;
            return Task.FromResult(string.Empty);
        }

        public static void LogOut()
        {
            AuthResult = null;
        }
    }
}
