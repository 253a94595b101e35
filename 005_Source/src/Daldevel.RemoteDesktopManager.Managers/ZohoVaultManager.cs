namespace Daldevel.RemoteDesktopManager.Managers
{
    using static Kernel;
    using PasswordManagerAccess.Common;
    using PasswordManagerAccess.ZohoVault;
    using System;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary> Manages all ZohoVault methods and config.</summary>
    public static class ZohoVaultManager
    {
        private static Vault vault;
        private static bool isInitialized = false;

        /// <summary>
        /// Gets a value indicating whether this <see cref="ZohoVaultManager"/> is initialized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if is initialized; otherwise, <c>false</c>.
        /// </value>
        public static bool IsInitialized
        {
            get { return isInitialized; }
            set { isInitialized = value; }
        }

        /// <summary>
        /// Gets the account related to the given id
        /// </summary>
        /// <param name="id">The Zoho Account identifier</param>
        /// <returns>The account related to the given id</returns>
        public static Account GetAccount(string id)
        {
            if (!IsInitialized)
            {
                return null;
            }
            if (vault == null)
            {
                return null;
            }
            foreach (Account account in vault.Accounts)
            {
                if (account.Id.ToLowerInvariant() != id.ToLowerInvariant())
                {
                    continue;
                }
                return account;
            }
            return null;
        }

        /// <summary>
        /// Gets all accounts in the vault
        /// </summary>
        /// <returns>An account array</returns>
        public static Account[] GetAccounts()
        {
            if (!IsInitialized)
            {
                return new Account[0];
            }

            return vault == null ? new Account[0] : vault.Accounts;
        }

        /// <summary>
        /// Check connection to ZohoVault vault
        /// </summary>
        /// <param name="username">the username</param>
        /// <param name="password">the passphrase</param>
        /// <param name="passphrase">Zoho encryption Passwords option</param>
        /// <returns>true if the connection has been successfull</returns>
        public static bool InitializeVault(string username, string password, string passphrase)
        {
            try
            {
                vault = Vault.Open(username, password, passphrase, new ZohoVaultTwoFactor(), new NullStorage());
                IsInitialized = true;
                return true;
            }
            catch (Exception ex)
            {
                LogService.LogDebug(ex);
                UIService.ShowErrorMessage(ex.Message);
            }

            return false;
        }

        public class ZohoVaultTwoFactor : Ui
        {
            public override Passcode ProvideGoogleAuthPasscode(int attempt)
            {
                var text = UIService.ShowTextFieldSheetAlert(UIResources.lblTwoFactor, UIResources.lblGoogleAuthenticatorCode, null);
                return new Passcode(text, false);
            }

            public override Passcode ProvideYubiKeyPasscode(int attempt)
            {
                LogManager.LogDebug("USB-Key-LastPass-Authentication", Daldevel.RemoteDesktopManager.DebugLevel.PasswordList);
                // Return a passcode or Ui.Passcode.Cancel
                return Passcode.Cancel;
            }
        }
    }
}
