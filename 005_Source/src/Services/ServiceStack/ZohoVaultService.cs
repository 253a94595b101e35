/*
 * Exposes the static ZohoVaultManager as an IZohoVaultService. Each method forwards its arguments
 * unchanged and returns the manager's result, including Account objects from the ZohoVault
 * library.
 */
using Daldevel.RemoteDesktopManager.Managers;
using PasswordManagerAccess.ZohoVault;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ZohoVaultService : IZohoVaultService
    {
        public string ServiceName => "ZohoVaultService";

        #region IZohoVaultService Members

        public Account GetAccount(string id)
        {
            return ZohoVaultManager.GetAccount(id);
        }

        public Account[] GetAccounts()
        {
            return ZohoVaultManager.GetAccounts();
        }

        /// <summary>
        /// Returns the manager's boolean result unchanged, so its success or failure reaches the
        /// caller as is.
        /// </summary>
        public bool InitializeVault(string username, string password, string passphrase)
        {
            return ZohoVaultManager.InitializeVault(username, password, passphrase);
        }

        #endregion
    }
}
