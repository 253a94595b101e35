// Stand-in for PasswordManagerAccess's Zoho vault (the library is not on NuGet; no Zoho server here).
using PasswordManagerAccess.Common;

namespace PasswordManagerAccess.ZohoVault
{
    /// <summary>
    /// The accounts of a Zoho vault. Open has no server to reach in the stand-in: it fails cleanly.
    /// </summary>
    public class Vault
    {
        public Vault(Account[] accounts)
        {
            this.Accounts = accounts;
        }

        public Account[] Accounts { get; }

        public static Vault Open(string username, string password, string passphrase, Ui ui, ISecureStorage storage)
        {
            throw new UnreachableServiceException("Zoho Vault");
        }
    }
}
