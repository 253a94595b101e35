// Stand-in for the PasswordBox client library's vault (the library is not available; no PasswordBox server here).
using System.Linq;
using PasswordManagerAccess.Common;

namespace Daldevel.PasswordBoxManagement
{
    /// <summary>
    /// The accounts of a PasswordBox vault. Create signs in to the service at <see cref="BaseUrl"/> and downloads and
    /// decrypts the vault (see PasswordManagerAccess.Common.VaultClient).
    /// </summary>
    public class Vault
    {
        public Vault(Account[] accounts)
        {
            this.Accounts = accounts;
        }

        /// <summary>The PasswordBox service; a setting (nothing in the program sets it).</summary>
        public static string BaseUrl { get; set; } = "https://api0.passwordbox.com";

        public Account[] Accounts { get; }

        public static Vault Create(string username, string password)
        {
            try
            {
                var items = VaultClient.Open(BaseUrl, username, password, null, null);
                return new Vault(items.Select(i => new Account((string)i["id"], (string)i["name"], (string)i["username"], (string)i["password"])).ToArray());
            }
            catch (BadCredentialsException e)
            {
                throw new LoginException(LoginException.FailureReason.BadCredentials, e.Message, e);
            }
        }

        public Account GetAccount(string id)
        {
            return this.Accounts.FirstOrDefault(a => a.Id == id);
        }
    }
}
