// Stand-in for PasswordManagerAccess's Bitwarden vault (the library is not on NuGet; no Bitwarden server here).
using System.Linq;
using PasswordManagerAccess.Common;

namespace PasswordManagerAccess.Bitwarden
{
    /// <summary>
    /// The accounts of a Bitwarden vault. Open signs in to the given server (the Bitwarden cloud when none) and
    /// downloads and decrypts the vault (see <see cref="VaultClient"/>).
    /// </summary>
    public class Vault
    {
        private const string DefaultBaseUrl = "https://vault.bitwarden.com";

        public Vault(Account[] accounts)
        {
            this.Accounts = accounts;
        }

        public Account[] Accounts { get; }

        public static Vault Open(string username, string password, string deviceId, string baseUrl)
        {
            var items = VaultClient.Open(string.IsNullOrEmpty(baseUrl) ? DefaultBaseUrl : baseUrl, username, password, null, deviceId);
            return new Vault(items.Select(i => new Account((string)i["name"], (string)i["username"], (string)i["password"])).ToArray());
        }
    }
}
