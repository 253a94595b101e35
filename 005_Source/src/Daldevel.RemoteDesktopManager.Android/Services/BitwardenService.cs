/*
 * Forwards every member to static members of BitwardenManager and keeps no state of its own, so
 * all instances share one vault and one initialization status.
 */
using PasswordManagerAccess.Bitwarden;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class BitwardenService : IBitwardenService
    {
        public bool IsInitialized => BitwardenManager.IsInitialized;

        public string ServiceName => nameof(BitwardenService);
        public Vault Vault
        {
            get => BitwardenManager.Vault;
            // Assigning here replaces the manager's vault for every instance, not just this one.
            set => BitwardenManager.Vault = value;
        }

        public string GenerateRandomDeviceId()
        {
            return BitwardenManager.GenerateRandomDeviceId();
        }

        public Account GetAccount(string name)
        {
            return BitwardenManager.GetAccount(name);
        }

        public Account[] GetAccounts()
        {
            return BitwardenManager.GetAccounts();
        }

        /// <summary>
        /// The customUrl default is handed on unchanged, and the result is whatever the manager
        /// reports.
        /// </summary>
        public bool Initialize(string username, string password, string customUrl = "")
        {
            return BitwardenManager.Initialize(username, password, customUrl);
        }
    }
}
