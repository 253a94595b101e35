// Stand-in for PasswordManagerAccess's Zoho vault (the library is not on NuGet; no Zoho server here).
using System.Linq;
using PasswordManagerAccess.Common;

namespace PasswordManagerAccess.ZohoVault
{
    /// <summary>
    /// The accounts of a Zoho vault. Open signs in to the service at <see cref="BaseUrl"/> with the password and
    /// decrypts the vault with the passphrase (see <see cref="VaultClient"/>).
    /// </summary>
    public class Vault
    {
        public Vault(Account[] accounts)
        {
            this.Accounts = accounts;
        }

        /// <summary>The Zoho Vault service; a setting (nothing in the program sets it).</summary>
        public static string BaseUrl { get; set; } = "https://vault.zoho.com";

        public Account[] Accounts { get; }

        public static Vault Open(string username, string password, string passphrase, Ui ui, ISecureStorage storage)
        {
            var items = VaultClient.Open(BaseUrl, username, password, passphrase, null);
            return new Vault(items.Select(i => new Account((string)i["id"], (string)i["name"], (string)i["username"], (string)i["password"])).ToArray());
        }
    }
}
