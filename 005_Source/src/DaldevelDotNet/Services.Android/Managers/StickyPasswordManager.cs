/*
 * Holds one shared Vault and serves its accounts once Initialize has opened it with a user name
 * and password. Until a vault has been set, the account lookups return null instead of throwing.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    using static Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.StickyPasswordManagement;

    public static class StickyPasswordManager
    {
        #region Properties

        /// <summary>
        /// Derived only from Vault, so setting the Vault property directly also counts as
        /// initialized.
        /// </summary>
        public static bool IsInitialized => Vault != null;

        public static Vault Vault { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Linear search by Id; returns null both before initialization and when no account has
        /// that Id.
        /// </summary>
        public static Account GetAccount(long id)
        {
            if (!IsInitialized)
            {
                return null;
            }

            foreach (var account in Vault.Accounts)
            {
                if (account.Id == id)
                {
                    return account;
                }
            }

            return null;
        }

        public static Account[] GetAccounts()
        {
            if (!IsInitialized)
            {
                return null;
            }

            return Vault.Accounts;
        }

        /// <summary>
        /// If Vault.Open throws, the assignment never happens, so any previously opened vault stays
        /// in place; the error is logged, shown to the user, and false is returned.
        /// </summary>
        public static bool Initialize(string username, string password)
        {
            try
            {
                Vault = Vault.Open(username, password, @"YOUR_STICKYPASSWORD_DEVICE_ID", @"YOUR_STICKYPASSWORD_APP_NAME");
                return true;
            }
            catch (System.Exception ex)
            {
                LogManager.LogError(ex);
                UIService.ShowErrorMessage(ex.Message, false);
            }

            return false;
        }

        #endregion
    }
}
