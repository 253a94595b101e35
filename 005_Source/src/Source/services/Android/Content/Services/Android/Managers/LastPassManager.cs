/*
 * Keeps one process-wide LastPass vault session plus a per-username cache of opened vaults, and
 * opens vaults through the LastPass library with a client description and the nested UI callback
 * class. Init builds the session through CreateLastPassSession, which rejects an empty account
 * name, delegates to RenewSession, and turns every caught failure into a log entry, a user message
 * and a null session. RenewSession chooses between the stored password and an interactive login
 * dialog, reusing cached vaults where the connection settings allow. AccountList, TryGetItem and
 * SelectLastPassEntry all read the static _session, so Init must run first; cache reads also
 * report nothing until a session exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using Core;
using Daldevel.LastPassManagement;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class LastPassManager
    {
	    // The current session cache.
	    private static readonly Dictionary<string, Vault> VaultSessionCache = new Dictionary<string, Vault>();

	    // The mobile portal UUID. If it is different from the one saved in MRD options, it will be updated in them.
	    private static string _mobPortalUuid;
        /// <summary>
        /// Prefixed to every debug tag, so LogDebug("init", "Entered.") is written as
        /// "LastPassManager.init : Entered.".
        /// </summary>
        private const string LastPassDebugPrefix = "LastPassManager.";
        private const string GetAccountsTag = "SelectLastPassEntry";

	    // The current LastPass session.
	    private static Vault _session;

	    /// <summary>
        /// Enum for all possible outcomes of LastPass detection of a LPASS connection
        /// </summary>
        public enum LastPassStatus
        {
            Running,
            NotInstalled,
            NotRunning,
            UserAbort,
            WrongVersion
	    }

	    /// <summary>
		/// Returns an IEnumerable of accounts in the current vault session if existing, or null otherwise.
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<Account> AccountList()
	    {
		    // A null result means no session exists, not that the vault has no accounts.
		    return _session == null ? null : _session.Accounts;
	    }

        /// <summary>
        /// Returns whether a LastPass session exists or not.
        /// </summary>
        /// <returns>A bollean indicating whether a LastPass session exists.</returns>
	    public static bool IsInitialized
	    {
		    // Only _session counts here; cached vaults in VaultSessionCache do not make the
		    // manager initialized.
		    get { return _session != null; }
	    }

		/// <summary>
		/// Adds the passed vault to the session cache for the given username.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="vaultToSave">The vault to save.</param>
		public static void AddVaultSession(string username, Vault vaultToSave)
	    {
		    // An existing key is overwritten even when vaultToSave is null, while a new key with a
		    // null vault is ignored, so a null can only enter the cache by replacing an entry. A
		    // null username throws from Dictionary.ContainsKey.
		    if (VaultSessionCache.ContainsKey(username))
		    {
			    LogDebug("AddVaultSession", "Tried adding Vault to Session Cache, just to find it already exists. Overwriting ...");
			    VaultSessionCache[username] = vaultToSave;
		    }
		    else
		    {
			    if (vaultToSave != null)
			    {
					LogDebug("AddVaultSession", "Successfully added Vault to Session Cache.");
					VaultSessionCache.Add(username, vaultToSave);
			    }
		    }
	    }

		/// <summary>
		/// Returns the existing mobile portal UUID.
		/// Otherwise, generates a new one and returns it.
		/// </summary>
	    public static string GetMobilePortalUUID(bool saveOption = false)
		{
			// The saved option seeds the in-memory value only once; after that the static field
			// wins over later changes to the option.
			if (!string.IsNullOrEmpty(OptionManager.OptionExtension.MobPortID) && string.IsNullOrEmpty(_mobPortalUuid))
			{
				_mobPortalUuid = OptionManager.OptionExtension.MobPortID;
			}
			if (string.IsNullOrEmpty(_mobPortalUuid))
			{
				// Guid.ToString() gives the 36-character hyphenated form, so the substring keeps
				// exactly the first GUID, lowercased; the second GUID is always cut away.
				_mobPortalUuid = $"{Guid.NewGuid()}{Guid.NewGuid()}".ToLowerInvariant().Substring(0, 36);
			}
			// CreateSession and RenewSession pass true, so every vault open writes the current
			// UUID back to the options and saves them.
			if (saveOption)
			{
				OptionManager.OptionExtension.MobPortID = _mobPortalUuid;
				OptionManager.SaveOptionExtension();
			}
		    return _mobPortalUuid;
	    }

	    /// <summary>
		/// Gets the session for the given username if one exists in the cache.
		/// </summary>
		/// <param name="username">The username to get the session for.</param>
		/// <returns>The vault object.</returns>
		public static Vault GetVaultSession(string username)
		{
			// Cache hits are hidden until _session is set, so the first Init of a process never
			// reuses a cached vault.
			if (!IsInitialized)
				return null;
			if (VaultSessionCache.ContainsKey(username))
			{
				LogDebug("GetVaultSession", "Successfully got Vault from Session Cache.");
				return VaultSessionCache[username];
			}
			return null;
		}

	    /// <summary>
		/// Determines if LastPass vault session exists, if not, returns false.
		/// </summary>
		/// <param name="username">The username to check the session for.</param>
		/// <returns></returns>
		public static bool HasVaultSession(string username)
	    {
			return (IsInitialized && VaultSessionCache.ContainsKey(username));
	    }

        /// <summary>
        /// Initialize LastPass's session
        /// </summary>
		public static void Init(CredentialsConnection credentialsConnection, CredentialResolveMode credentialResolveMode = CredentialResolveMode.Default)
        {
	        LogDebug("init", "Entered.");
            // CreateLastPassSession returns null on any handled failure, so after Init the manager
            // may still be uninitialized; callers must check IsInitialized.
            _session = CreateLastPassSession(credentialsConnection, credentialResolveMode);
	        LogDebug("init", "LastPass session initialized.");
        }  

        /// <summary>
        /// Asks the user to pick a lastpass entry
        /// </summary>
        /// <returns></returns>
        public static Account SelectLastPassEntry(CredentialsConnection credentialConnection)
        {
            LogDebug(GetAccountsTag, "Entered.");

            // AlwaysAsk lets RenewSession show the login dialog when no password is stored,
            // whereas the Default mode would return null silently.
            if (!LastPassManager.IsInitialized)
                Init(credentialConnection, CredentialResolveMode.AlwaysAsk);

            var accs = AccountList();

            // Still null here means Init failed or the user cancelled the login; the error was
            // already shown by CreateLastPassSession.
            if (accs == null)
            {
                string strError = nameof(AccountList);
                LogFatalErrorOnDebug(strError);
                return null;
            }
            var select = UIService.ShowSelectLastPassEntry(credentialConnection);
            if (select.Canceled)
            {
                LogDebug(GetAccountsTag, "Canceled.");
                return null;
            }

            Account acc;
            // TryGetItem cannot throw here, because the null check above proves a session exists.
            if (LastPassManager.TryGetItem(select.UuId, out acc))
            {
	            LogDebug(GetAccountsTag, "Entry found.");
	            return acc;
            }

            // Reaching this point means the selected UUID is missing from the loaded accounts, for
            // example when the entry was deleted after the vault was fetched.
            LogFatalErrorOnDebug("Unable to load the LastPass entry of " + credentialConnection.LastPassName);
            UIService.ShowMessage(MsgResources.UnableToLoadLastPassEntryHasItBeenDeleted);
            return null;
        }

        /// <summary>
        /// Try to get an item's values
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="account"> </param>
        /// <returns></returns>
        public static bool TryGetItem(string accountId, out Account account)
	    {
		    // This throws before the try block, so a missing session raises
		    // InvalidOperationException to the caller instead of returning false.
		    AssertIsInitialized();
		    account = null;
			
			try
			{
				// Only the first account with a matching Id is returned; duplicates are ignored.
				account = LastPassManager._session.Accounts.FirstOrDefault(x => x.Id == accountId);
				if (account != null)
					return true;
				return false;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
	    }

        private static void AssertIsInitialized()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("LastPass session is not initialized. Call init first.");
            }
        }

        private static string GetAppName()
        {
            return ApplicationManager.ApplicationName;
        }

        /// <summary>
        /// Maps each login failure reason to a localized message; any reason without a case falls
        /// back to the enum member name.
        /// </summary>
        private static string GetExceptionMessage(LoginException.FailureReason loginFailedReason)
        {
            switch (loginFailedReason)
            {
                case LoginException.FailureReason.InvalidUserName:
                    return MsgResources.LastPassExceptionMessage_InvalidUserName;
                case LoginException.FailureReason.InvalidPassword:
                    return MsgResources.LastPassExceptionMessage_InvalidPasword;
                case LoginException.FailureReason.InvalidGoogleAuthenticatorCode:
                    return MsgResources.LastPassExceptionMessage_InvalidGoogleAuthenticatorCode;
                case LoginException.FailureReason.InvalidYubiKeyCode:
                    return MsgResources.LastPassExceptionMessage_InvalidYubikeyCode;
                case LoginException.FailureReason.OutOfBandAuthenticationRequired:
                    return MsgResources.LastPassExceptionMessage_OutOfBandAuthenticationRequired;
                case LoginException.FailureReason.OutOfBandAuthenticationFailed:
                    return MsgResources.LastPassExceptionMessage_OutOfBandAuthenticationFailed;
                case LoginException.FailureReason.OtherError:
                    return MsgResources.LastPassExceptionMessage_OtherError;
                case LoginException.FailureReason.UnknownError:
                    return MsgResources.LastPassExceptionMessage_UnknownError;
                case LoginException.FailureReason.UnsupportedFeature:
                    return MsgResources.LastPassExceptionMessage_UnsupportedFeature;
                case LoginException.FailureReason.UnknownResponseSchema:
                    return MsgResources.LastPassExceptionMessage_UnknownResponseSchema;
                case LoginException.FailureReason.InvalidResponse:
                    return MsgResources.LastPassExceptionMessage_InvalidResponse;
                case LoginException.FailureReason.WebException:
                    return MsgResources.LastPassExceptionMessage_WebException;
                default:
                    return loginFailedReason.ToString();
            }
        }

        private static Vault CreateLastPassSession(CredentialsConnection credentialsConnection, CredentialResolveMode credentialResolveMode = CredentialResolveMode.Default)
        {
            const string tag = "CreateLastPassSession";

            LogDebug(tag, "Entered.");
            // Runs before the empty-name check, so lengths are logged even for a connection that
            // is then rejected.
            LogCredentialLengths(credentialsConnection.LastPassAccountName, credentialsConnection.LastPassPassword);

            if (string.IsNullOrEmpty(credentialsConnection.LastPassAccountName))
            {
                const string nullOrEmpty = "LastPassAccountName is null or empty.";
                LogDebug(tag, nullOrEmpty);
                return null;
            }

	        Vault vault;
	        // Specific exception types are handled before the general catch; every branch leaves
	        // vault null, and only the cancel branch shows nothing.
	        try
	        {
		        vault = RenewSession(credentialsConnection, credentialResolveMode);
			}
	        catch (FetchException ex)
	        {
				LogException(ex);
		        if(ex.InnerException != null)
		        {
					// Only a WebException inner exception gets logged separately here; other inner
					// exceptions of a FetchException are not written.
					if (ex.InnerException is WebException webEx)
					LogException(webEx);
		        }
		        UIService.ShowErrorMessage(MsgResources.AnUnexpectedErrorHasOccuredPleaseCheckTheExecutionLog, true);
				vault = null;
			}
			catch (LoginException ex)
            {
                LogException(ex);
                var reason = ex.Reason;
                LogFatalErrorOnDebug(reason.ToString());
                var message = GetExceptionMessage(ex.Reason);
                vault = null;
                UIService.ShowErrorMessage(message, true);
            }
            catch (UserCancelConnectionException ex)
            {
                // A cancel raised by the LpUi callbacks or the dialogs ends here with no log and
                // no message, so cancelling is quiet.
                vault = null;
            }
            catch (Exception ex)
            {
                LogException(ex);

                if (ex.InnerException != null)
                {
                    Exception exInner = ex.InnerException;

                    if (exInner != null)
                        LogException(exInner);
                }

                UIService.ShowErrorMessage(MsgResources.AnUnexpectedErrorHasOccuredPleaseCheckTheExecutionLog, true);
                vault = null;
            }
            return vault;
        }

        private static Vault CreateSession(string username, string password, bool forceUseNogui, bool applyOtherOptions)
        {
            const string tag = "CreateSession";

            LogDebug(tag, string.Empty);

            // Returns the cached vault for this username without checking the password, so a
            // different password for a cached user has no effect.
            Vault vault = GetVaultSession(username);

            if (vault != null)
            {
	            return vault;
            }
		
	        // forceUseNogui picks the mobile platform, and the UUID is persisted on every open
	        // through GetMobilePortalUUID(true).
	        vault = Vault.Open(username, password,
		        new ClientInfo(
			        forceUseNogui ? Platform.MobileApp : Platform.DesktopApp,
			        GetMobilePortalUUID(true), 
			        GetAppName(), 
			        applyOtherOptions),
		        new LpUi()
	        );

	        // Only vaults opened here are cached; the forced-reset path in RenewSession opens a
	        // vault without caching it.
	        if(vault != null)
			    AddVaultSession(username, vault);
            return vault;
        }

        /// <summary>
        /// Writes only the lengths of the credentials, each padded to four digits and placed over
        /// characters 8 to 11 of a random 32-character hex string. A 7-character username yields
        /// "0007" there; a length above 9999 adds more digits and lengthens the string.
        /// </summary>
        private static void LogCredentialLengths(string username, string password)
        {
	        var safeUsername = username ?? string.Empty;
	        var safePassword = password ?? string.Empty;

	        var firstPart = Guid.NewGuid().ToString("N");
	        // string.Replace swaps every occurrence of that four-character piece, not only the one
	        // at index 8.
	        firstPart = firstPart.Replace(firstPart.Substring(8, 4), safeUsername.Length.ToString("D4"));

	        var secondPart = Guid.NewGuid().ToString("N");
	        secondPart = secondPart.Replace(secondPart.Substring(8, 4), safePassword.Length.ToString("D4"));

	        LogDebug("Credentials", firstPart + "-" + secondPart);
        }

        private static void LogDebug(string tag, string text)
        {
            LogManager.LogDebug(
                string.Format("{0}{1} : {2}", LastPassDebugPrefix, tag, text),
                DebugLevel.Info,
                false
            );
        }

        /// <summary>
        /// Logs both to the debug trace under the "LogException" tag and as a silent error.
        /// </summary>
        private static void LogFatalErrorOnDebug(string text)
        {
            LogDebug("LogException", text);
            LogManager.LogSilentError(text);
        }

        private static void LogException(Exception ex)
        {
            LogDebug("LogException", ex.Message);
            LogManager.LogSilentError(ex);
        }

        private static Vault RenewSession(CredentialsConnection credentialsConnection, CredentialResolveMode credentialResolveMode = CredentialResolveMode.Default)
        {
            Vault session = null;
            const string tag = "RenewSession";

            LogDebug(tag, "Entered.");

            // The interactive branch is used when the connection asks to always prompt or when no
            // password is stored.
            if (credentialsConnection.LastPassAlwaysPromptForPassword || string.IsNullOrEmpty(credentialsConnection.LastPassPassword))
            {
                LogDebug(tag, "credentialsConnection.LastPassAlwaysPromptForPassword = true.");

                // Outside AlwaysAsk mode no dialog is shown and null is returned without touching
                // _session, so Init in Default mode leaves the manager uninitialized.
                if (credentialResolveMode != CredentialResolveMode.AlwaysAsk)
                    return null;

                // Unless a reset is forced, an already-cached vault for this account is reused and
                // the dialog is skipped.
                if (!credentialsConnection.LastPassForceResetPasswordOnAlwaysAsk)
                {
                    if (HasVaultSession(credentialsConnection.LastPassAccountName))
                    {
                        _session = GetVaultSession(credentialsConnection.LastPassAccountName);
                        return _session;
                    }
                }

                LogDebug(tag, "credentialsConnection.LastPassAlwaysPromptForPassword = true.");
				
                var df = UIService.ShowLastPassLogin(credentialsConnection.LastPassAccountName);
                if (df.Canceled)
                {
                    LogDebug(tag, "ShowLastPassLogin == Canceled.");
                    return null;
                }

                LogDebug(tag, "ShowLastPassLogin has not been canceled.");

                try
                {
	                // A forced reset opens the vault directly with the typed passphrase, bypassing
	                // both the cache lookup and the cache insert in CreateSession.
	                if (credentialsConnection.LastPassForceResetPasswordOnAlwaysAsk)
	                {
						LogDebug(tag, "Resetting LastPass password.");
						_session = Vault.Open(credentialsConnection.LastPassAccountName, df.Passphrase,
							new ClientInfo(OptionManager.Options.LastPassIsDesktopMode ? Platform.MobileApp : Platform.DesktopApp,
							GetMobilePortalUUID(true), GetAppName(), credentialsConnection.LastPassTrustThisDevice), 
							new LpUi());
						session = _session;
						return session;
					}

					// The typed passphrase is stored on the connection object before the vault is
					// opened, so it stays there even if the login then fails.
					credentialsConnection.LastPassPassword = df.Passphrase;
					_session = CreateSession(credentialsConnection.LastPassAccountName, df.Passphrase, OptionManager.Options.LastPassIsDesktopMode, credentialsConnection.LastPassTrustThisDevice);
					session = _session;
                }
                catch (LoginException ex)
                {
	                LogException(ex);
	                var reason = ex.Reason;
	                LogFatalErrorOnDebug(reason.ToString());
	                var message = GetExceptionMessage(ex.Reason);
	                session = null;
	                UIService.ShowErrorMessage(message, false);
                }
                return session;
            }

            LogDebug(tag, "credentialsConnection.LastPassPassword != null or empty, recreating a new session.");
            // Stored-password path: CreateSession returns a cached vault for this user if one
            // exists, otherwise opens and caches a new one.
            session = CreateSession(credentialsConnection.LastPassAccountName, credentialsConnection.LastPassPassword, OptionManager.Options.LastPassIsDesktopMode, credentialsConnection.LastPassTrustThisDevice);

            _session = session;

            return _session;
        }

        /// <summary>
        /// Callbacks handed to Vault.Open for two-factor steps; each throws
        /// UserCancelConnectionException when the user cancels, which CreateLastPassSession absorbs
        /// without a message.
        /// </summary>
        private class LpUi : Ui
        {
	        public override void AskToApproveOutOfBand(Ui.OutOfBandMethod method)
	        {
		        const string tag = "AskToApproveOutOfBand";

		        // An out-of-band method without a case leaves the name empty, and the prompt is
		        // still shown.
		        var methodName = string.Empty;
		        switch (method)
		        {
			        case Ui.OutOfBandMethod.LastPassAuth:
				        methodName = BusinessResources.LastPassTwoFactorAuthenticationType_LastPassAuthenticator;
				        break;
			        case Ui.OutOfBandMethod.Toopher:
				        methodName = BusinessResources.LastPassTwoFactorAuthenticationType_Toopher;
				        break;
			        case Ui.OutOfBandMethod.Duo:
				        methodName = BusinessResources.LastPassTwoFactorAuthenticationType_Duo;
				        break;
		        }

		        LogDebug(tag, "Method : " + methodName);

		        // A false result from the prompt counts as a cancel; a true result returns
		        // normally so that the library can continue the login.
		        if (!UIService.ShowLastPassTwoFactorMessage(methodName))
		        {
			        LogDebug(tag, "Canceled by user.");
			        throw new UserCancelConnectionException();
		        }
	        }

	        public override string ProvideSecondFactorPassword(Ui.SecondFactorMethod method)
	        {
		        const string tag = "ProvideSecondFactorPassword";

		        LogDebug(tag, "Method : " + method.ToString());

		        var result = UIService.ShowLastPassTwoFactorAuthentication(method);
		        if (result.Canceled)
		        {
			        LogDebug(tag, "Canceled by user.");
			        throw new UserCancelConnectionException();
		        }

		        // Returns the code the user typed; it is not checked here.
		        return result.Key;
	        }
        }
    }
}
