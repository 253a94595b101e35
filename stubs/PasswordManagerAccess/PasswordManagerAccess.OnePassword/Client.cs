// Stand-in for PasswordManagerAccess's 1Password client (the library is not on NuGet; no 1Password server here).
using PasswordManagerAccess.Common;

namespace PasswordManagerAccess.OnePassword
{
    /// <summary>
    /// Logs in to a 1Password account and opens its vaults. The stand-in has no server to reach: it fails cleanly.
    /// </summary>
    public static class Client
    {
        public enum Region
        {
            Global,
            Europe,
            Canada
        }

        public static Vault[] OpenAllVaults(string username, string password, string accountKey, string uuid, string domain, Ui ui, ISecureStorage storage, ILogger logger)
        {
            throw new UnreachableServiceException("1Password (" + domain + ")");
        }

        public static Vault[] OpenAllVaults(string username, string password, string accountKey, string uuid, Region region, Ui ui, ISecureStorage storage, ILogger logger)
        {
            throw new UnreachableServiceException("1Password (" + region + ")");
        }
    }
}
