/*
 * Exposes 1Password vaults, keychains and sign-in through the service interface by forwarding each
 * member to the static OnePasswordManager, qualified with global:: so the names resolve from the
 * root namespace. State such as Vaults is held by the manager, so it is shared by all instances
 * and read again on every access.
 */
using OnePasswordManagement;
using PasswordManagerAccess.OnePassword;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class OnePasswordService : IOnePasswordService
    {
        public string ServiceName => "OnePassword";

        public Vault[] Vaults => global::Daldevel.RemoteDesktopManager.Managers.OnePasswordManager.Vaults;

        /// <summary>
        /// The three GetKeyChain overloads differ only in what identifies the keychain: a database
        /// name, a database name with a password, or a credentials connection.
        /// </summary>
        public Keychain GetKeyChain(string databaseName)
        {
            return global::Daldevel.RemoteDesktopManager.Managers.OnePasswordManager.GetKeyChain(databaseName);
        }

        public Keychain GetKeyChain(string databaseName, string password)
        {
            return global::Daldevel.RemoteDesktopManager.Managers.OnePasswordManager.GetKeyChain(databaseName, password);
        }

        public Keychain GetKeyChain(Business.CredentialsConnection credentialsConnection)
        {
            return global::Daldevel.RemoteDesktopManager.Managers.OnePasswordManager.GetKeyChain(credentialsConnection);
        }

        public bool Initialize(string username, string password, string accountKey, string uuid, string url)
        {
            return global::Daldevel.RemoteDesktopManager.Managers.OnePasswordManager.Initialize(username, password, accountKey, uuid, url);
        }

        /// <summary>
        /// Same as the overload above, but the web address is given as an OnePasswordWebEndpoint
        /// value instead of a URL string.
        /// </summary>
        public bool Initialize(string username, string password, string accountKey, string uuid, global::Daldevel.RemoteDesktopManager.OnePasswordWebEndpoint endpoint)
        {
            return global::Daldevel.RemoteDesktopManager.Managers.OnePasswordManager.Initialize(username, password, accountKey, uuid, endpoint);
        }

        public KeychainItem SelectOnePasswordEntry(Business.CredentialsConnection credentialConnection)
        {
            return global::Daldevel.RemoteDesktopManager.Managers.OnePasswordManager.SelectOnePasswordEntry(credentialConnection);
        }
    }
}
