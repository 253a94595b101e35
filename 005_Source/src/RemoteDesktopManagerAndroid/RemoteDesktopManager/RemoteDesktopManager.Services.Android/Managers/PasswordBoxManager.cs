/*
 * Keeps one signed-in password vault and per-username caches of vault passwords and sessions, and
 * lets a credentials connection open that vault and pick an account from it. Init calls
 * CreateVault, which logs only the credential lengths, rejects an empty account name and then goes
 * to CreateVaultFromDialogBoxes. That method takes a cached password, a prompted passphrase or the
 * stored password, in that order, and passes it to InitializeVault. The static vault field is the
 * shared state: most lookups return null or false while it is null, and the password methods and
 * TryGetItem throw instead. SelectPasswordBoxEntry runs Init when needed, then shows the entry
 * picker and resolves the chosen id with TryGetItem.
 */
using Daldevel.PasswordBoxManagement;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PasswordBoxManager
    {
        public enum PasswordBoxStatus
        {
            Running,
            NotInstalled,
            NotRunning,
            UserAbort,
            WrongVersion
        }


        private const string LOG_PREFIX = "PasswordBoxManager.";

        /// <summary>
        /// Cache of vault passwords keyed by account name, filled after a successful prompted login
        /// and read back to skip the prompt on a later Init.
        /// </summary>
        private static readonly Dictionary<string, SecureString> passwordDatabase = new Dictionary<string, SecureString>();
        private static readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        /// <summary>
        /// Null until a vault is created and again after ClearVault or ClearAll; IsInitialized and
        /// CheckInit test only this field.
        /// </summary>
        private static Vault vault;

        public static bool IsInitialized => vault != null;

        #region Public methods

        public static System.Collections.Generic.IEnumerable<Account> AccountList()
        {
            if (!IsInitialized)
            {
                return null;
            }

            return vault.Accounts;
        }

        /// <summary>
        /// Needs an initialized vault (CheckInit throws otherwise); an existing entry for the same
        /// username is overwritten, not duplicated.
        /// </summary>
        public static void AddVaultPassword(string username, SecureString password)
        {
            CheckInit();

            if (passwordDatabase.ContainsKey(username))
            {
                passwordDatabase[username] = password;
                LogDebug(nameof(AddVaultPassword), "Updating Vault password");
            }
            else
            {
                LogDebug(nameof(AddVaultPassword), "Adding new Vault password");
                passwordDatabase.Add(username, password);
            }
        }

        /// <summary>
        /// Unlike the password cache this needs no vault. A null session replaces an existing entry
        /// but is never added as a new one.
        /// </summary>
        public static void AddVaultSession(string username, Session session)
        {
            if (Sessions.ContainsKey(username))
            {
                Sessions[username] = session;
                LogDebug(nameof(AddVaultSession), "Updating Vault session");
            }
            else if (session != null)
            {
                LogDebug(nameof(AddVaultSession), "Adding new Vault session");
                Sessions.Add(username, session);
            }
        }

        /// <summary>
        /// Empties both caches before dropping the vault, so no cached password or session outlives
        /// the vault.
        /// </summary>
        public static void ClearAll()
        {
            LogDebug(nameof(ClearAll), "Clearing password box cache");

            ClearPasswordCache();
            ClearSession();
            ClearVault();
        }

        public static void ClearPasswordCache()
        {
            passwordDatabase.Clear();
        }

        /// <summary>
        /// Only the vault is dropped; cached passwords and sessions stay until ClearAll or
        /// ClearPasswordCache.
        /// </summary>
        public static void ClearVault()
        {
            vault = null;
        }

        /// <summary>
        /// Throws when no vault is set, but returns null for an unknown username.
        /// </summary>
        public static SecureString GetVaultPassword(string username)
        {
            CheckInit();

            if (passwordDatabase.ContainsKey(username))
            {
                LogDebug(nameof(GetVaultPassword), "Reusing cached vault password");

                return passwordDatabase[username];
            }

            return null;
        }

        public static Session GetVaultSession(string username)
        {
            if (!IsInitialized)
            {
                return null;
            }

            if (Sessions.ContainsKey(username))
            {
                LogDebug(nameof(GetVaultSession), "Reusing cached session");

                return Sessions[username];
            }

            return null;
        }

        public static bool HasVaultPassword(string username)
        {
            if (IsInitialized)
            {
                return passwordDatabase.ContainsKey(username);
            }

            return false;
        }

        public static bool HasVaultSession(string username)
        {
            if (IsInitialized)
            {
                return Sessions.ContainsKey(username);
            }

            return false;
        }

        /// <summary>
        /// Assigns whatever CreateVault returns, so a failed or canceled login leaves the manager
        /// uninitialized rather than throwing.
        /// </summary>
        public static void Init(CredentialsConnection credentialsConnection)
        {
            LogDebug(nameof(Init), "Initializing password box");

            vault = CreateVault(credentialsConnection);

            LogDebug(nameof(Init), "Password box initialized");
        }

        public static Account SelectPasswordBoxEntry(CredentialsConnection credentialConnection)
        {
            LogDebug(nameof(SelectPasswordBoxEntry), "Start");

            // A vault that is already set is reused as is, even if the connection passed here
            // names another account.
            if (!IsInitialized)
            {
                Init(credentialConnection);
            }

            var data = AccountList();

            // Null here means Init did not yield a vault (empty account name, cancel, login or
            // other error); an empty account list still goes on to the picker.
            if (data == null)
            {
                LogError("No accounts");

                return null;
            }

            var selectResult = UIService.ShowSelectPasswordBoxEntry(credentialConnection);

            if (selectResult.Canceled)
            {
                LogDebug(nameof(SelectPasswordBoxEntry), "User did not select a valid password");

                return null;
            }

            // The picker returns only an id; the account is looked up again in the vault, and a
            // failed lookup is reported to the user as a possibly deleted entry.
            if (!TryGetItem(selectResult.UuId, out var passwordBoxAccount))
            {
                LogError($"Unable to resolve password box item {credentialConnection.PasswordBoxName}");
                UIService.ShowMessage(MsgResources.UnableToLoadPasswordBoxEntryHasItBeenDeleted);

                return null;
            }

            LogDebug(nameof(SelectPasswordBoxEntry), "User selected an account");

            return passwordBoxAccount;
        }
        

        /// <summary>
        /// CheckInit sits outside the try, so a missing vault still throws; only a null result or
        /// an InvalidOperationException from GetAccount becomes false, and other exceptions
        /// propagate.
        /// </summary>
        public static bool TryGetItem(string accountId, out Account account)
        {
            CheckInit();

            account = null;
            try
            {
                var info = vault.GetAccount(accountId);

                if (info == null)
                {
                    return false;

                }
                
                account = info;
                
                return true;
            }
            catch (System.InvalidOperationException)
            {
                return false;
            }
        }
        
        #endregion

        private static void CheckInit()
        {
            if (!IsInitialized)
            {
                throw new System.InvalidOperationException("Not initialized");
            }
        }

        private static void ClearSession()
        {
            Sessions.Clear();
        }

        /// <summary>
        /// Turns a login failure reason into the text shown to the user; InvalidResponse and any
        /// unlisted reason fall back to the enum name.
        /// </summary>
        private static string GetErrorString(LoginException.FailureReason reason)
        {
            switch (reason)
            {
                case LoginException.FailureReason.BadCredentials:
                    return MsgResources.PasswordBoxExceptionMessage_InvalidCredentials;

                case LoginException.FailureReason.DifferentUser:
                    return MsgResources.PasswordBoxExceptionMessage_InvalidResponse;

                case LoginException.FailureReason.InvalidResponse:
                    return reason.ToString();

                case LoginException.FailureReason.Unknown:
                    return MsgResources.PasswordBoxExceptionMessage_FailedForAnUnknownReason;

                default:
                    return reason.ToString();
            }
        }

        private static Vault CreateVault(CredentialsConnection credentialsConnection)
        {
            LogDebug(nameof(CreateVault), "Start");

            string username = credentialsConnection.PasswordBoxAccountName;
            string password = credentialsConnection.PasswordBoxPassword;
            // Logged before the empty-name check so the lengths appear in the log even when
            // creation stops there.
            LogCredentialLengths(username, password);

            // An empty account name returns null without prompting, so Init leaves the vault
            // unset.
            if (string.IsNullOrEmpty(credentialsConnection.PasswordBoxAccountName))
            {
                LogDebug(nameof(CreateVault), "Account name is empty, unable to check for cached access token");

                return null;
            }

            // Any exception that escapes the dialog flow, including the InvalidOperationException
            // from CheckInit, is logged with its inner exception and shown as a generic error, and
            // Init then gets null.
            try
            {
                return CreateVaultFromDialogBoxes(credentialsConnection);
            }
            catch (System.Exception e)
            {
                LogError(e);

                System.Exception inner = e.InnerException;

                if (inner != null)
                {
                    LogError(inner);
                }

                UIService.ShowErrorMessage(MsgResources.AnUnexpectedErrorHasOccuredPleaseCheckTheExecutionLog, false);

                return null;
            }
        }

        /// <summary>
        /// Both branches create the vault the same way and differ only in how the session cache is
        /// touched afterwards. GetVaultSession answers null while no vault is set, so on a first
        /// Init the second branch runs.
        /// </summary>
        private static Vault InitializeVault(string username, string password)
        {
            LogDebug(nameof(InitializeVault), string.Empty);

            if (GetVaultSession(username) != null)
            {
                Vault vault = Vault.Create(username, password);
                
                // Resets the cached session for this username to null, since AddVaultSession
                // replaces an entry that is already there.
                if (vault == null)
                {
                    AddVaultSession(username, null);
                }

                return vault;
            }
            else
            {
                var vault = Vault.Create(username, password);

                if (vault != null)
                {
                    AddVaultSession(username, null);
                }

                return vault;
            }
        }

        /// <summary>
        /// Each marker is a random GUID in the braced hexadecimal "X" format with the 27 characters
        /// from index 32 replaced by a decimal length. For example, a 5-character user name puts
        /// "5" there, so the log carries lengths but never the values.
        /// </summary>
        private static void LogCredentialLengths(string username, string password)
        {
            string safeUsername = username ?? string.Empty;
            string safePassword = password ?? string.Empty;

            string usernameMarker = Guid.NewGuid().ToString("X");
            string usernamePart = usernameMarker.Substring(32, 27);
            usernameMarker = usernameMarker.Replace(usernamePart, safeUsername.Length.ToString("D"));

            string passwordMarker = Guid.NewGuid().ToString("X");
            string passwordPart = passwordMarker.Substring(32, 27);
            passwordMarker = passwordMarker.Replace(passwordPart, safePassword.Length.ToString("D"));

            LogDebug("Credentials", usernameMarker + " / " + passwordMarker);
        }

        private static void LogDebug(string methodName, string message)
        {
            LogManager.LogDebug(string.Format("{0}{1}: {2}", LOG_PREFIX, methodName, message), DebugLevel.Verbose, false);
        }
        
        private static void LogError(string message)
        {
            LogDebug("Error", message);
            LogManager.LogSilentError(message);
        }

        private static void LogError(System.Exception exception)
        {
            LogDebug("Error", exception.Message);
            LogManager.LogSilentError(exception);
        }

        /// <summary>
        /// Chooses the password source in a fixed order: a cached password for the account, then a
        /// prompt when the connection asks to always prompt or has no stored password, and
        /// otherwise the stored password.
        /// </summary>
        private static Vault CreateVaultFromDialogBoxes(CredentialsConnection credentialsConnection)
        {
            LogDebug(nameof(CreateVaultFromDialogBoxes), "Start");

            // HasVaultPassword answers false while no vault is set, so this cached path is taken
            // only when Init runs with a vault already in place.
            if (HasVaultPassword(credentialsConnection.PasswordBoxAccountName))
            {
                LogDebug(nameof(CreateVaultFromDialogBoxes), "Re-using password stored for username");

                vault = InitializeVault(credentialsConnection.PasswordBoxAccountName, StringUtils.SecureStringToString(passwordDatabase[credentialsConnection.PasswordBoxAccountName]));

                return vault;
            }

            if (credentialsConnection.PasswordBoxAlwaysPromptForPassword || string.IsNullOrEmpty(credentialsConnection.PasswordBoxPassword))
            {
                LogDebug(nameof(CreateVaultFromDialogBoxes), "Prompting user for password");

                var result = UIService.ShowPasswordBoxLogin(credentialsConnection.PasswordBoxAccountName);

                if (result.Canceled)
                {
                    LogDebug(nameof(CreateVaultFromDialogBoxes), "Canceling");

                    return null;
                }

                LogDebug(nameof(CreateVaultFromDialogBoxes), "Password entered");

                try
                {
                    // The vault is created before the passphrase is saved. If creation throws a
                    // LoginException, neither the connection nor the cache is updated.
                    vault = InitializeVault(credentialsConnection.PasswordBoxAccountName, result.Passphrase);

                    credentialsConnection.PasswordBoxPassword = result.Passphrase;

                    // AddVaultPassword runs CheckInit, so this step needs the vault assigned above
                    // to be non-null. Otherwise its InvalidOperationException is not caught here
                    // and reaches the general catch in CreateVault.
                    AddVaultPassword(credentialsConnection.PasswordBoxAccountName, StringUtils.ToSecureString(result.Passphrase));

                    return vault;
                }
                catch (LoginException e)
                {
                    LogError(e);
                    LogError(e.Reason.ToString());

                    var msg = GetErrorString(e.Reason);

                    UIService.ShowErrorMessage(msg, false);
                }
            }
            else
            {
                LogDebug(nameof(CreateVaultFromDialogBoxes), "Using authentication token provided");

                // Login exceptions from this path are not caught here and end in the generic error
                // handling of CreateVault.
                vault = InitializeVault(credentialsConnection.PasswordBoxAccountName, credentialsConnection.PasswordBoxPassword);

                return vault;
            }

            return null;
        }
    }
}
