// Stand-in for the Sticky Password client library's vault (the library is not available; no Sticky Password server here).
using System.Linq;
using PasswordManagerAccess.Common;

namespace Daldevel.StickyPasswordManagement
{
    /// <summary>
    /// The accounts of a Sticky Password vault. Open signs in to the service at <see cref="BaseUrl"/> as the given
    /// device and downloads and decrypts the vault (see PasswordManagerAccess.Common.VaultClient).
    /// </summary>
    public class Vault
    {
        public Vault(Account[] accounts)
        {
            this.Accounts = accounts;
        }

        /// <summary>The Sticky Password service; a setting (nothing in the program sets it).</summary>
        public static string BaseUrl { get; set; } = "https://spcb.stickypassword.com";

        public Account[] Accounts { get; }

        public static Vault Open(string username, string password, string deviceId, string deviceName)
        {
            var items = VaultClient.Open(BaseUrl, username, password, null, deviceId);
            return new Vault(items.Select(i => new Account(long.Parse((string)i["id"]), (string)i["name"], (string)i["username"], (string)i["password"])).ToArray());
        }
    }
}
