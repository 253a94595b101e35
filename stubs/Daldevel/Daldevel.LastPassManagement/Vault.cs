// Stand-in for the LastPass client library's vault (the library is not available; no LastPass server here).
using System.Linq;
using PasswordManagerAccess.Common;

namespace Daldevel.LastPassManagement
{
    /// <summary>
    /// The accounts of a LastPass vault. Open signs in to the service at <see cref="BaseUrl"/> and downloads and
    /// decrypts the vault (see PasswordManagerAccess.Common.VaultClient).
    /// </summary>
    public class Vault
    {
        public Vault(Account[] accounts)
        {
            this.Accounts = accounts;
        }

        /// <summary>The LastPass service; a setting (nothing in the program sets it).</summary>
        public static string BaseUrl { get; set; } = "https://lastpass.com";

        public Account[] Accounts { get; }

        public static Vault Open(string username, string password, ClientInfo clientInfo, Ui ui)
        {
            try
            {
                var items = VaultClient.Open(BaseUrl, username, password, null, clientInfo.Id);
                return new Vault(items.Select(i => new Account((string)i["id"], (string)i["name"], (string)i["username"], (string)i["password"])).ToArray());
            }
            catch (BadCredentialsException e)
            {
                var reason = e.Code == "unknown_user" ? LoginException.FailureReason.InvalidUserName : LoginException.FailureReason.InvalidPassword;
                throw new LoginException(reason, e.Message, e);
            }
        }
    }
}
