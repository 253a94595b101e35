// Stand-in for the PasswordBox client library's vault (the library is not available; no PasswordBox server here).
using System.Linq;

namespace Daldevel.PasswordBoxManagement
{
    /// <summary>
    /// The accounts of a PasswordBox vault. Create has no server to reach in the stand-in: it fails cleanly.
    /// </summary>
    public class Vault
    {
        public Vault(Account[] accounts)
        {
            this.Accounts = accounts;
        }

        public Account[] Accounts { get; }

        public static Vault Create(string username, string password)
        {
            throw new LoginException(LoginException.FailureReason.Unknown, "PasswordBox can't be reached: its client library is not available");
        }

        public Account GetAccount(string id)
        {
            return this.Accounts.FirstOrDefault(a => a.Id == id);
        }
    }
}
