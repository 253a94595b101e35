/*
 * Connects the add-on to 1Password in two ways. One is local keychains opened by database name and
 * password, with passwords that succeed kept in memory per name. The other is web accounts whose
 * vaults are opened through PasswordManagerAccess.OnePassword.Client, with a "remember me" value
 * kept encrypted in the option list. Each Initialize call replaces the shared static Vaults.
 * SelectOnePasswordEntry resolves a connection's keychain, asks the user to choose an entry and
 * fetches that entry by the chosen uuid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using OnePasswordManagement;
using PasswordManagerAccess.OnePassword;
using Exception = System.Exception;

namespace Daldevel.RemoteDesktopManager.Managers
{
    using Client = PasswordManagerAccess.OnePassword.Client;

    public static class OnePasswordManager
    {
        /// <summary>
        /// Persists the client's secure-storage value in
        /// OptionManager.OptionExtension.OnePasswordWebRememberMeList, one entry per identifier in
        /// the form "identifier|encrypted value".
        /// </summary>
        public class OnePasswordSecureStorage : PasswordManagerAccess.Common.ISecureStorage
        {
            private readonly string _applicationIdentifier;
            /// <summary>
            /// The same key encrypts in StoreString and decrypts in LoadString, so a value stored
            /// by one instance can be read by any other instance.
            /// </summary>
            private static readonly string _key = "4334B5625DDA48F9BF6F041621891D8B";

            public OnePasswordSecureStorage(string identifier)
            {
                _applicationIdentifier = identifier;
            }

            /// <summary>
            /// Matches on the identifier only, using a prefix test, and returns null when no entry
            /// matches.
            /// </summary>
            public string LoadString(string name)
            {
                string ret = null;

                var identifier = this._applicationIdentifier;

                foreach (var sp in OptionManager.OptionExtension.OnePasswordWebRememberMeList)
                {
                    if (sp.StartsWith(identifier))
                    {
                        // An entry must split into exactly two non-empty parts, identifier and
                        // cipher text. Other matching entries are skipped and the scan goes on.
                        var part = sp.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                        if (part.Length == 2)
                        {
                            ret = EncryptionUtils.Decrypt(part[1], _key);
                            break;
                        }
                    }
                }

                return ret;

            }


            /// <summary>
            /// Walks the list from its end and overwrites the first matching entry found there, so
            /// at most one entry changes; when none matches, a new entry is appended.
            /// </summary>
            public void StoreString(string name, string value)
            {
                var identifier = this._applicationIdentifier;

                var rememberme = OptionManager.OptionExtension.OnePasswordWebRememberMeList;

                var i = rememberme.Count - 1;
                while (i >= 0)
                {
                    if (rememberme[i].StartsWith(identifier))
                    {
                        rememberme[i] = identifier + "|" + EncryptionUtils.Encrypt(value, _key);
                        return;
                    }

                    i -= 1;
                }

                rememberme.Add(identifier + "|" + EncryptionUtils.Encrypt(value, _key));

            }
        }

        /// <summary>
        /// Holds the vaults from the last successful Initialize; a failed call leaves the previous
        /// value in place.
        /// </summary>
        public static Vault[] Vaults { get; set; }

        public class OnePasswordLogger : PasswordManagerAccess.OnePassword.ILogger
        {
            public void Log(DateTime timestamp, string text)
            {
                LogManager.LogDebug(timestamp.ToShortTimeString() + " : " + text, DebugLevel.Debug);
            }
        }

        /// <summary>
        /// Supplies the Google Authenticator passcode by showing the two-factor login dialog when
        /// the client asks for it.
        /// </summary>
        public class OnePasswordUI : Ui
        {
            public override Passcode ProvideGoogleAuthPasscode()
            {
                return UIService.ShowOnePasswordTwoFactorLogin();
            }
        }
        
        public enum OnePasswordStatus
        {
            Running = 0,
            NotInstalled = 1,
            NotRunning = 2,
            UserAbort = 3,
            WrongVersion = 4
        }
        

        /// <summary>
        /// Maps a database name, exactly as given, to the password that last opened it; the lookup
        /// is case-sensitive and lives only for the process.
        /// </summary>
        private static readonly Dictionary<string, SecureString> _cachePassword =
            new Dictionary<string, SecureString>();


        /// <summary>
        /// Overwrites any earlier password for the same name instead of throwing on a duplicate
        /// key.
        /// </summary>
        public static void AddDatabasePassword(string databaseName, SecureString password)
        {
            if (_cachePassword.ContainsKey(databaseName))
            {
                _cachePassword[databaseName] = password;
            }
            else
            {
                _cachePassword.Add(databaseName, password);
            }
        }

        public static SecureString GetDatabasePassword(string databaseName)
        {
            if (_cachePassword.ContainsKey(databaseName))
            {
                return _cachePassword[databaseName];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Expands variables in the name before opening, unlike the single-argument overload. A bad
        /// database or password logged as an ArgumentException gives null.
        /// </summary>
        public static Keychain GetKeyChain(string databaseName, string password)
        {
            var databaseNameExpanded = VariableManager.ExpandVariables(databaseName);
            try
            {
                return new Keychain(databaseNameExpanded, password);
            }
            catch (ArgumentException ex)
            {
                LogService.LogSilentError(ex);
            }

            return null;
        }

        /// <summary>
        /// Gets the key chain.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        public static Keychain GetKeyChain(string databaseName)
        {
            // A cached password is tried without prompting; if it now fails, null is returned and
            // the user is not asked again.
            if (HasDatabasePassword(databaseName))
            {
                try
                {
                    return new Keychain((databaseName), _cachePassword[databaseName].SecureStringToString());
                }
                catch (ArgumentException ex)
                {
                    LogService.LogSilentError(ex);
                    return null;
                }
            }

            // Without a cached password the user is prompted; cancelling returns null.
            var passwordResult = UIService.ShowOnePasswordLogin(databaseName);

            if (passwordResult.Canceled)
            {
                return null;
            }

            try
            {
                var keychain = new Keychain((databaseName), passwordResult.Passphrase);
                // The password is cached only after the Keychain constructor succeeds, so a wrong
                // passphrase is never stored.
                AddDatabasePassword(databaseName, passwordResult.Passphrase.ToSecureString());
                return keychain;
            }
            catch (ArgumentException ex)
            {
                LogService.LogSilentError(ex);
                return null;
            }
        }

        public static Keychain GetKeyChain(CredentialsConnection credentialsConnection)
        {
            // No database configured means no keychain; no exception is raised.
            if (string.IsNullOrEmpty(credentialsConnection.OnePasswordDatabase))
            {
                return null;
            }
            // The stored password is bypassed when prompting is forced or none is saved. That path
            // goes through the cache and prompt logic.
            if (credentialsConnection.OnePasswordAlwaysPromptForPassword || String.IsNullOrEmpty(credentialsConnection.OnePasswordDatabasePassword))
            {
                return GetKeyChain(credentialsConnection.OnePasswordDatabase);
            }
            try
            {
                return new Keychain(credentialsConnection.OnePasswordDatabase, credentialsConnection.OnePasswordDatabasePassword);
            }
            catch (ArgumentException ex)
            {
                LogService.LogSilentError(ex);
                return null;
            }
        }

        public static bool HasDatabasePassword(string databaseName)
        {
            return _cachePassword.ContainsKey(databaseName);
        }

        /// <summary>
        /// Works with a custom server address rather than a fixed region, and logs failures at
        /// debug level.
        /// </summary>
        public static bool Initialize(string username, string password, string accountKey, string uuid, string url)
        {
            try
            {
                //Cleanup input uri
                url = Regex.Replace(url, @"^https?://", String.Empty, RegexOptions.IgnoreCase);
                // A leading http or https scheme of any case and all trailing slashes are removed.
                // The remember-me identifier then hashes the username plus this cleaned address.
                url = url.TrimEnd('/');

                // Returns false at once when nothing is left after cleanup; otherwise the vaults
                // are opened once and true is returned.
                while (!string.IsNullOrEmpty(url))
                {
                    Vaults = Client.OpenAllVaults(username, password, accountKey, uuid, url,
                    new OnePasswordUI(), new OnePasswordSecureStorage(EncryptionUtils.CreateSHAHash(username + url)), new OnePasswordLogger());
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
                return false;
            }
        }

        /// <summary>
        /// Opens the vaults of the given endpoint.
        /// </summary>
        public static bool Initialize(string username, string password, string accountKey, string uuid, OnePasswordWebEndpoint webEndpoint)
        {
            try
            {
                // Global is the default, so endpoint values not listed in the switch also use the
                // global region.
                var region = Client.Region.Global;
                switch (webEndpoint)
                {
                    case OnePasswordWebEndpoint.Global:
                    case OnePasswordWebEndpoint.GlobalEnterprise:
                        region = Client.Region.Global;
                        break;

                    case OnePasswordWebEndpoint.Canada:
                        region = Client.Region.Canada;
                        break;

                    case OnePasswordWebEndpoint.Europe:
                        region = Client.Region.Europe;
                        break;
                }

                // The storage identifier hashes the username plus the region name, so each account
                // and region pair keeps its own remember-me entry.
                Vaults = Client.OpenAllVaults(username, password, accountKey, uuid, region,
                    new OnePasswordUI(), new OnePasswordSecureStorage(EncryptionUtils.CreateSHAHash(username + region.ToString())), new OnePasswordLogger());
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                return false;
            }
        }


        /// <summary>
        /// Selects the one password entry.
        /// </summary>
        /// <param name="credentialConnection">The credential connection.</param>
        public static KeychainItem SelectOnePasswordEntry(CredentialsConnection credentialConnection)
        {
            // keyChain stays null when no database is set, which leads to the error log and null
            // return further down.
            Keychain keyChain = null;
            if (!string.IsNullOrEmpty(credentialConnection.OnePasswordDatabase))
            {
                try
                {
                    keyChain = GetKeyChain(credentialConnection);
                }
                catch (ArgumentException aex)
                {
                    // Only a failure tied to the "platform" parameter shows a message. Other
                    // ArgumentExceptions leave keyChain null and end at the check below.
                    if (aex.ParamName == "platform")
                    {
                        LogService.LogSilentError(aex);
                        UIService.ShowMessage(MsgResources.UnableToOpenOnePasswordDataFolder);
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    LogService.LogSilentError(ex);
                    return null;
                }
            }

            if (keyChain == null)
            {
                LogService.LogSilentError("No Onepassword Keychain initiate");
                return null;
            }

            string uuid = string.Empty;

            // When the dialog is cancelled the lookup runs with an empty uuid.
            var result = UIService.ShowSelectOnePasswordEntry(credentialConnection);
            if (!result.Canceled)
                uuid = result.UuId;

            // A uuid with no matching item is logged with the connection's entry name and reported
            // to the user as a possibly deleted entry.
            if (!keyChain.TryGetItem(uuid, out var ret))
            {
                LogService.LogSilentError("Could not find one password entry name: " + credentialConnection.OnePasswordName);
                UIService.ShowMessage(MsgResources.UnableToLoadOnePasswordEntryHasItBeenDeleted);
                return null;
            }

            return ret;

        }
    }
}
