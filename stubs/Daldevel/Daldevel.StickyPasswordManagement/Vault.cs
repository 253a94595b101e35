// Stand-in for the Sticky Password client library's vault (the library is not available; no Sticky Password server here).
using System;

namespace Daldevel.StickyPasswordManagement
{
    /// <summary>
    /// The accounts of a Sticky Password vault. Open has no server to reach in the stand-in: it fails cleanly.
    /// </summary>
    public class Vault
    {
        public Vault(Account[] accounts)
        {
            this.Accounts = accounts;
        }

        public Account[] Accounts { get; }

        public static Vault Open(string username, string password, string deviceId, string deviceName)
        {
            throw new InvalidOperationException("Sticky Password can't be reached: its client library is not available");
        }
    }
}
