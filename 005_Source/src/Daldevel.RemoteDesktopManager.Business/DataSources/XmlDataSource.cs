/*
 * Handles the server-backed connection source's sign-in, two-factor step and connection loading.
 * Login sends the credentials and client details to the server, and GetTwoFactorInfo turns the
 * returned result into a TwoFactorInfo. RequiresTwoFactorLogin and TwoFactorLogin then use that
 * info, together with the shared LoginInfo and ServerInfo, to decide whether to run a two-factor
 * dialog. SilentLogin and PromptLogin check cached offline hashes or local credentials instead of
 * calling the server. GetConnections wraps the server's entities and builds them into a connection
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public partial class RDMSConnectionDataSource : Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource, Daldevel.RemoteDesktopManager.Business.DataSources.IRDMSConnectionDataSource
	{
		private Daldevel.RemoteDesktopManager.Business.Entities.RDMSLoginInfo Login(string login, string password, string twoFactorID = "", Daldevel.RemoteDesktopManager.Business.TwoFactorInfo twoFactorInfo = default(Daldevel.RemoteDesktopManager.Business.TwoFactorInfo))
		{
			// When Windows authentication is not allowed, the user sees an error and UserCancelled
			// is set, so callers can tell this refusal apart from a rejected password.
			if (!this.IsWindowsAuthenticationAllowed()) {
				UIService.ShowErrorMessage(MsgResources.WindowsAuthenticationIsDisabled);
				this.UserCancelled = true;
				return new Daldevel.RemoteDesktopManager.Business.Entities.RDMSLoginInfo() { Result = Daldevel.RemoteDesktopManager.ServerLoginResult.Failed };
			}
			Daldevel.RemoteDesktopManager.Business.Entities.LoginParameters loginParameters = new Daldevel.RemoteDesktopManager.Business.Entities.LoginParameters();
			loginParameters.Client = Daldevel.RemoteDesktopManager.Managers.ApplicationManager.Descriptor.ClientApplication.ToString();
			loginParameters.Platform = Daldevel.RemoteDesktopManager.Managers.ApplicationManager.Descriptor.ClientPlatform.ToString();
			loginParameters.Password = password;
			loginParameters.UseWindowsAuthentication = GetWindowsAuthentication();
			loginParameters.RepositoryID = this.RepositoryID;
			loginParameters.TwoFactorID = twoFactorID;
			loginParameters.UseAzureADAuthentication = GetAzureADAuthentication();
			// The public IP is looked up only when the security options force it; otherwise an
			// empty string is sent.
			loginParameters.PublicIPAddress = Security.ForcePublicIPValidation() ? Daldevel.Utils.NetworkUtils.GetPublicIPAddress() : string.Empty;
			loginParameters.Version = Managers.ApplicationManager.Version;

			if (twoFactorInfo != null)
			{
				// The two-factor answer travels to the server as a serialized string inside the
				// parameters, not as a separate argument.
				loginParameters.Twofactor = SerializationUtils.SaveObjectToString(twoFactorInfo);
			}

			// Variables in the login name are expanded only after the parameters are built, and
			// only the login name is expanded, not the password.
			login = VariableManager.ExpandVariables(login);
			try
			{
				ProfileService.LogDebug("Server Login Attempt", Daldevel.RemoteDesktopManager.ProfilerLevel.Info);
				return this.Client.Login(login, loginParameters);
			}
			catch (System.Web.Services.Protocols.SoapException ex)
			{
				// A SOAP fault is logged without a prompt and falls through to return null, so
				// callers must treat null as a failed attempt.
				LogManager.LogSilentError(ex);
			}
			catch (System.Net.WebException)
			{
				// A network failure returns null only if the application switches to offline mode;
				// otherwise the original exception is rethrown with its stack intact.
				if (OfflineManager.GoOfflineFromException())
				{
					return null;
				}
				throw;
			}
			
			return null;
		}

		private Daldevel.RemoteDesktopManager.Business.Entities.RDMSLoginInfo SilentLogin(string login, string password, bool initial = false)
		{
			// The result is written into the shared LoginInfo, so LoginInfo must already exist; a
			// failed check is reported as Cancel, not Failed.
			if (PromptLogin(login, password, initial)) {
				this.LoginInfo.Result = Daldevel.RemoteDesktopManager.ServerLoginResult.Success;
			} else {
				this.LoginInfo.Result = Daldevel.RemoteDesktopManager.ServerLoginResult.Cancel;
			}

			return this.LoginInfo;
		}

		private new void CheckServerVersion()
		{
			System.Version minVersion = new Version(5, 6);
			// A missing version string counts as unsupported, and the result is only a warning, so
			// loading continues. For example, "5.5" is below 5.6 and warns, while "5.6.1" compares
			// higher and does not.
			if (String.IsNullOrEmpty(this.ServerVersion) || new System.Version(this.ServerVersion) < minVersion) {
				UIService.ShowWarningMessage(string.Format(MsgResources.YourDaldevelServerXIsNoLongerSupportedTheMinimalSupportedVersionIsY, ServerVersion, minVersion));
			}
		}

		private List<Connection> GetConnections(Daldevel.RemoteDesktopManager.Business.Entities.ConnectionInfoEntity[] ciEntities)
		{
			// A null entity array gives an empty list, so callers never receive null.
			if (ciEntities != null)
			{
				var connectionEntities = new List<ConnectionInfoWrapper>();
				using (CreateDebugStopwatch())
				{
					connectionEntities = ciEntities.Select(entity => new ConnectionInfoWrapper(entity)).ToList();
				}

				var result = new List<Connection>();
				this.BuildConnectionTreeStructure(connectionEntities, result);

				// The wrappers release their entities only after the tree has been built from
				// them, so this step must stay after BuildConnectionTreeStructure.
				connectionEntities.ForEach(c => c.ReleaseEntity());
				return result;
			}
			else
			{
				return new List<Connection>();
			}
		}

		private Daldevel.RemoteDesktopManager.Business.Entities.RDMSLoginInfo Login(Daldevel.RemoteDesktopManager.DuoCapability selectedDuoFactorType, string selectedDuoFactorID, string validationCode)
		{
			TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
			twoFactorInfo.DuoSelectedCapability = selectedDuoFactorType;
			twoFactorInfo.DuoSelectedDeviceID = selectedDuoFactorID;
			twoFactorInfo.ValidationCode = validationCode;

			// If the configured user name expands to empty, the name entered at the prompt is
			// used. The cached secure password likewise stands in for an empty Password.
			string login = String.IsNullOrEmpty(VariableManager.ExpandVariables(this.UserName)) ? this.LoggedUserName : VariableManager.ExpandVariables(this.UserName);
			string password = String.IsNullOrEmpty(this.Password) ? StringUtils.FromSecureString(cachePassword) : this.Password;
			// The validation code is also passed as the two-factor ID, so the server gets it both
			// in the ID field and inside the serialized TwoFactorInfo.
			return this.Login(login, password, validationCode, twoFactorInfo);
		}

		/// <summary>
		/// Precedence is: authenticated Windows identity, then Azure AD name, then the prompted
		/// name (only when prompting is on), and finally the configured UserName.
		/// </summary>
		private string GetUserName(bool expandVariables = true)
		{
			if (this.GetWindowsAuthentication())
			{
				var windowsIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
				if (windowsIdentity.IsAuthenticated)
				{
					return windowsIdentity.Name;
				}
			}

			if (this.GetAzureADAuthentication()) {
				string name;
				if (TryGetAzureADUserName(out name)) {
					return name;
				}
			}

			if (this.PromptForUserName && !String.IsNullOrEmpty(this.LoggedUserName))
			{
				return this.LoggedUserName;
			}

			return expandVariables ? VariableManager.ExpandVariables(this.UserName) : this.UserName;
		}

		private Daldevel.RemoteDesktopManager.Business.TwoFactorInfo GetTwoFactorInfo(Daldevel.RemoteDesktopManager.Business.Entities.RDMSLoginInfo info)
		{
			if (info == null)
			{
				return null;
			}

			Daldevel.RemoteDesktopManager.Business.TwoFactorInfo twoFactorInfo = new Daldevel.RemoteDesktopManager.Business.TwoFactorInfo();
			// A TwoFactor or Success result counts as already configured.
			// TwoFactorMissingButPreconfigured sets only IsPreConfigured.
			twoFactorInfo.IsPreConfigured = info.Result == ServerLoginResult.TwoFactorMissingButPreconfigured;
			twoFactorInfo.IsConfigured = info.Result == ServerLoginResult.TwoFactorMissingButConfigurable || info.Result == ServerLoginResult.TwoFactor || info.Result == ServerLoginResult.Success;
			twoFactorInfo.AuthenticationType = info.TwoFactorEntity.TwoFactorAuthenticationType;
			switch (twoFactorInfo.AuthenticationType)
			{
				case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.GoogleAuthenticator:
					twoFactorInfo.AccountName = GetTwoFactorAccountName();
					// The Google Authenticator key comes from the shared LoginInfo rather than
					// from the info argument, unlike the email and SMS keys.
					twoFactorInfo.Key = this.LoginInfo.TwoFactorEntity.SecretKey;
					break;
				case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.Email:
					twoFactorInfo.AccountName = info.TwoFactorEntity.Email;
					twoFactorInfo.Key = info.TwoFactorEntity.SecretKey;
					break;
				case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.SMS:
					twoFactorInfo.AccountName = info.TwoFactorEntity.Phone;
					twoFactorInfo.Key = info.TwoFactorEntity.SecretKey;
					break;
				// Security questions get an account name but no key. Any type not listed keeps
				// only its AuthenticationType.
				case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.SecurityQuestion:
					twoFactorInfo.AccountName = GetTwoFactorAccountName();
					break;
			}

			return twoFactorInfo;
		}

		private string GetTwoFactorAccountName()
		{
			Daldevel.RemoteDesktopManager.Business.Entities.RDMSLoginInfo loginInfo = this.LoginInfo;
			if (loginInfo == null)
			{
				return null;
			}
		
			Daldevel.RemoteDesktopManager.Business.Entities.WebServerInfo serverInfo = this.ServerInfo;
			if (serverInfo != null)
			{
				// When server details are known, the two-factor entity's user name wins over the
				// user security name.
				return this.LoginInfo.TwoFactorEntity.UserName;
			}
		
			if (this.LoginInfo.User != null && this.LoginInfo.User.UserSecurity != null)
			{
				return this.LoginInfo.User.UserSecurity.Name;
			}
			return null;
		}

		private bool PromptLogin(string login, string password, bool initial = false)
		{
			// Azure AD users pass without any offline check.
			if (this.UseAzureADAuthentication) {
				return true;
			}

			if (this.UseWindowsAuthentication)
			{
				var windowsIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
				if (windowsIdentity.User != null)
				{
					// With Windows authentication, the identity's SID value takes the place of the
					// password in the offline hash check, and the login and password arguments are
					// ignored.
					return Managers.SecurityManager.IsOfflineHashValid(this, windowsIdentity.Name, windowsIdentity.User.Value);
				}
			}

			if (initial)
			{
				// Only the initial check validates the login against local credentials; later
				// checks compare against the stored offline hash.
				return RDMSSecurity.ValidateUserCredentials(login, true);
			}
			else
			{
				return Managers.SecurityManager.IsOfflineHashValid(this, login, password);
			}
		}

		private bool RequiresTwoFactorLogin()
		{
			if (this.TwoFactorUsageType == Daldevel.RemoteDesktopManager.TwoFactorUsageType.Never)
			{
				return false;
			}

			if (this.TwoFactorUsageType == Daldevel.RemoteDesktopManager.TwoFactorUsageType.Every)
			{
				return true;
			}

			// With TwoFactorUsageType set to neither Never nor Every, a null TwoFactorInfo means
			// no second factor is required. Otherwise either the preconfigured or the configured
			// flag requires it.
			if (this.TwoFactorInfo == null)
			{
				return false;
			}

			return this.TwoFactorInfo.IsPreConfigured ? true : this.TwoFactorInfo.IsConfigured;
		}

		private Daldevel.RemoteDesktopManager.ServerLoginResult TwoFactorLogin()
		{
			// If two-factor is already set up with a real type, and the server is not asking the
			// user to configure it, the step counts as passed without any dialog.
			if (this.TwoFactorInfo.IsConfigured && this.TwoFactorInfo.AuthenticationType != Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.None
				&& (this.LoginInfo == null || this.LoginInfo.Result != ServerLoginResult.TwoFactorMissingButConfigurable))
			{
				return Daldevel.RemoteDesktopManager.ServerLoginResult.Success;
			}

			if (this.ServerInfo == null)
			{
				return Daldevel.RemoteDesktopManager.ServerLoginResult.Success;
			}

			// Failed and InvalidValidationCode results are passed back unchanged, so the caller
			// can tell a bad code apart from a generic failure.
			if (this.LoginInfo.Result == ServerLoginResult.Failed || this.LoginInfo.Result == ServerLoginResult.InvalidValidationCode)
			{
				return this.LoginInfo.Result;
			}

			bool succeeded = false;
			// A preconfigured account keeps its own type; otherwise the server's default type is
			// offered for setup.
			Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType twoFactorType = this.LoginInfo.Result == ServerLoginResult.TwoFactorMissingButPreconfigured ? this.TwoFactorInfo.AuthenticationType : this.ServerInfo.TwoFactorDefault;

			Daldevel.RemoteDesktopManager.ServerLoginResult result = this.LoginInfo.Result;
			if (result == ServerLoginResult.TwoFactorMissingButConfigurable || result == ServerLoginResult.TwoFactorMissingButPreconfigured)
			{
				// Setup dialogs need an interactive session; without one the login fails rather
				// than blocking.
				if (!AllowsUserInteraction())
				{
					return ServerLoginResult.Failed;
				}

				// Types not listed here leave succeeded false, so they fail unless the server
				// marks two-factor as optional.
				switch (twoFactorType)
				{
					case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.GoogleAuthenticator:
						succeeded = this.InvokeOTPGoogleAuthWithDialogTwoFactorLogin();
						break;

					case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.SecurityQuestion:
						succeeded = this.InvokeOTPSecurityQuestionWithDialogTwoFactorLogin();
						break;

					case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.Email:
						succeeded = InvokeOTPEmailWithDialogTwoFactorLogin();
						break;

					case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.SMS:
						succeeded = this.InvokeOTPSMSWithDialogTwoFactorLogin();
						break;

					case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.Duo:
						succeeded = InvokeDuoTwoFactorLogin();
						break;
					case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.OneLogin:
						succeeded = this.InvokeOneLoginTwoFactorLogin();
						break;
					case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.IdentityServer:
						succeeded = this.InvokeIdentityServerLogin();
						break;
					case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.Radius:
						succeeded = this.InvokeRadiusTwoFactorLogin();
						break;
					case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.AzureMFA:
						succeeded = this.InvokeAzureMFATwoFactorLogin();
						break;
					case Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.Yubikey:
						succeeded = InvokeYubikeyTwoFactorLogin();
						break;
				}
			}

			// An optional server setting overrides every outcome. For example, a cancelled Google
			// dialog (false) still returns Success.
			if (this.IsTwoFactorServerOptional)
			{
				succeeded = true;
			}

			if (succeeded)
			{
				return Daldevel.RemoteDesktopManager.ServerLoginResult.Success;
			}

			// Reached for any other result, such as TwoFactor from the server with no dialog run,
			// whenever two-factor is not optional.
			return Daldevel.RemoteDesktopManager.ServerLoginResult.Failed;
		}
	}
}
