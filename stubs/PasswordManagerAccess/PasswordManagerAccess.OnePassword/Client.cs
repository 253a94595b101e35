// Stand-in for PasswordManagerAccess's 1Password client (the library is not on NuGet; no 1Password server here).
using System;
using System.Collections.Generic;
using System.Linq;
using PasswordManagerAccess.Common;

namespace PasswordManagerAccess.OnePassword
{
    /// <summary>
    /// Logs in to a 1Password account and opens its vaults: signs in with the password, decrypts the items with the
    /// account key and groups them by vault (see <see cref="VaultClient"/>).
    /// </summary>
    public static class Client
    {
        public enum Region
        {
            Global,
            Europe,
            Canada
        }

        /// <summary>The server of each region; a setting (nothing in the program sets it).</summary>
        public static Dictionary<Region, string> RegionUrls { get; } = new Dictionary<Region, string>
        {
            { Region.Global, "https://my.1password.com" },
            { Region.Europe, "https://my.1password.eu" },
            { Region.Canada, "https://my.1password.ca" }
        };

        public static Vault[] OpenAllVaults(string username, string password, string accountKey, string uuid, string domain, Ui ui, ISecureStorage storage, ILogger logger)
        {
            return Open("https://" + domain, username, password, accountKey, uuid, logger);
        }

        public static Vault[] OpenAllVaults(string username, string password, string accountKey, string uuid, Region region, Ui ui, ISecureStorage storage, ILogger logger)
        {
            return Open(RegionUrls[region], username, password, accountKey, uuid, logger);
        }

        private static Vault[] Open(string url, string username, string password, string accountKey, string uuid, ILogger logger)
        {
            logger?.Log(DateTime.Now, "Opening the vaults of " + username + " at " + url);
            var items = VaultClient.Open(url, username, password, accountKey, uuid);
            return items.GroupBy(i => (string)i["folder"])
                .Select(g => new Vault(g.Key, g.Select(i => new Account((string)i["id"], (string)i["name"], (string)i["username"], (string)i["password"])).ToArray()))
                .ToArray();
        }
    }
}
