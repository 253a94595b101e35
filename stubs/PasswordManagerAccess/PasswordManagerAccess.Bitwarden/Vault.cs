// Stand-in for PasswordManagerAccess's Bitwarden vault (the library is not on NuGet; no Bitwarden server here).
using PasswordManagerAccess.Common;

namespace PasswordManagerAccess.Bitwarden
{
    /// <summary>
    /// The accounts of a Bitwarden vault. Open has no server to reach in the stand-in: it fails cleanly.
    /// </summary>
    public class Vault
    {
        public Vault(Account[] accounts)
        {
            this.Accounts = accounts;
        }

        public Account[] Accounts { get; }

        public static Vault Open(string username, string password, string deviceId, string baseUrl)
        {
            throw new UnreachableServiceException(string.IsNullOrEmpty(baseUrl) ? "Bitwarden" : "Bitwarden (" + baseUrl + ")");
        }
    }
}
