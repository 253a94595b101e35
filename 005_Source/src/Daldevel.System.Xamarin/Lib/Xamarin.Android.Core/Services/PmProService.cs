/*
 * Forwards account name, password and local token lookups to the static PMProManager, passing
 * arguments through unchanged and keeping no state; ServiceName is a constant from AddOnConstants.
 */
using RemoteDesktopManager.AddOn.Common;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class PmProService : IPMProService
    {
        public string ServiceName => AddOnConstants.ServiceNamePMProService;

        public string GetAccountName(CredentialsConnection connection)
        {
            return PMProManager.GetAccountName(connection);
        }

        public string GetPassword(CredentialsConnection connection)
        {
            return PMProManager.GetPassword(connection);
        }

        /// <summary>
        /// Returns whatever the manager resolves for the stored token, with no checks in this
        /// class.
        /// </summary>
        public string ResolveLocalToken(string storedToken)
        {
            return PMProManager.ResolveLocalToken(storedToken);
        }
    }
}
