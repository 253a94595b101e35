// Stand-in for the LastPass client library's vault (the library is not available; no LastPass server here).
namespace Daldevel.LastPassManagement
{
    /// <summary>
    /// The accounts of a LastPass vault. Open has no server to reach in the stand-in: it fails cleanly.
    /// </summary>
    public class Vault
    {
        public Vault(Account[] accounts)
        {
            this.Accounts = accounts;
        }

        public Account[] Accounts { get; }

        public static Vault Open(string username, string password, ClientInfo clientInfo, Ui ui)
        {
            throw new FetchException("LastPass can't be reached: its client library is not available");
        }
    }
}
