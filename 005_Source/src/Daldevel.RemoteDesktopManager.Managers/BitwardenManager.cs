using System;
using System.Linq;
using PasswordManagerAccess.Bitwarden;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Holds the opened Bitwarden vault and finds its accounts.
    /// </summary>
    public static class BitwardenManager
    {
        public static bool IsInitialized => Vault != null;

        public static Vault Vault { get; set; }

        /// <summary>
        /// A new device identifier, the way Bitwarden identifies a client (a UUID).
        /// </summary>
        public static string GenerateRandomDeviceId()
        {
            return Guid.NewGuid().ToString();
        }

        public static Account GetAccount(string name)
        {
            if (!IsInitialized)
            {
                return null;
            }

            return Vault.Accounts.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public static Account[] GetAccounts()
        {
            return IsInitialized ? Vault.Accounts : new Account[0];
        }

        /// <summary>
        /// Opens the vault of the given account, on the given server (empty for the Bitwarden cloud).
        /// </summary>
        public static bool Initialize(string username, string password, string customUrl = "")
        {
            try
            {
                Vault = Vault.Open(username, password, GenerateRandomDeviceId(), customUrl);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                UIService.ShowErrorMessage(ex.Message, false);
            }

            return false;
        }
    }
}
