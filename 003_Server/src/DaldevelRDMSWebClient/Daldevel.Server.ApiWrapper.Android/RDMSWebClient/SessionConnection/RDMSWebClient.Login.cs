/*
 * Wraps the server's login, logout, account, two-factor and password endpoints as calls on the
 * shared client. Login stores the returned token id and a session key derived from the login
 * parameters. The password change and reset methods check that key: when it is set they send
 * fields encrypted with it, otherwise plain fields, so a login must come first for passwords to be
 * sent encrypted. Each password request ends in one private helper per endpoint.
 */
using System;
using Newtonsoft.Json.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		/// <summary>
		/// Identifies the change by an id rather than the old password, and follows the same
		/// encrypted-or-plain choice as the overload below.
		/// </summary>
		public SaveInfoEntity ChangePassword(Guid changePasswordID, string newPassword)
		{
			if (this.SessionKey != null)
			{
				var request = new JObject();
				request.Add("ChangePasswordID", changePasswordID.ToString());
				request.Add("SafeNewPassword", this.EncryptPassword(newPassword, this.SessionKey));

				try
				{
					return ChangePassword(request);
				}
				catch
				{ throw; }
			}

			{
				// Reached only when no session key is held, so the new password goes in the plain
				// NewPassword field.
				var request = new JObject();
				request.Add("ChangePasswordID", changePasswordID.ToString());
				request.Add("NewPassword", newPassword);

				return ChangePassword(request);
			}
		}

		public SaveInfoEntity ChangePassword(string oldPassword, string newPassword)
		{
			if (this.SessionKey != null)
			{
				var request = new JObject();
				request.Add("SafeOldPassword", this.EncryptPassword(oldPassword, this.SessionKey));
				request.Add("SafeNewPassword", this.EncryptPassword(newPassword, this.SessionKey));

				try
				{
					return ChangePassword(request);
				}
				catch
				{ throw; }
			}

			{
				var request = new JObject();
				request.Add("OldPassword", oldPassword);
				request.Add("NewPassword", newPassword);

				return ChangePassword(request);
			}
		}

		public InfoDataEntity<bool> GenerateSendAlternateEmailValidationCode()
		{
			return GetInfoDataRequest<bool>("/2fa/generate-and-send-alternate-email-validation-code");
		}

		public InfoDataEntity<AccountInfoEntity> GetAccountInfo()
		{
			return GetInfoDataRequest<AccountInfoEntity>("/account");
		}

		public InfoDataEntity<RemoteDesktopManager.Business.Models.DPS.CustomUserPasswordPolicy> GetCustomUserPasswordPolicy()
		{
			return GetInfoDataRequest<RemoteDesktopManager.Business.Models.DPS.CustomUserPasswordPolicy>("/custom-user-password-policy");
		}

		public InfoDataEntity<WebServerInfo> GetServerInformation()
		{
			return GetInfoDataRequest<WebServerInfo>("/server-information");
		}

		public InfoDataEntity<bool> ValidateToken()
		{
			return GetInfoDataRequest<bool>("/validate_token");
		}

		public InfoDataEntity<LoginEntity> LoginRsa(string userName, LoginParameters parameters)
		{
			return Login("/login/", userName, parameters);
		}

		public InfoDataEntity<LoginEntity> LoginWithPartial(string userName, LoginParameters parameters)
		{
			// With Windows authentication on, the route becomes "/loginWindows/partial/";
			// otherwise it is "/login/partial/".
			string path = this.UseWindowsAuthentication ? "/loginWindows/" : "/login/";

			var postRoute = path + "partial/";
			return Login(postRoute, userName, parameters);
		}

		public void LogOut()
		{
			// Every failure of the logout call is swallowed, so this method does not throw to the
			// caller.
			try
			{
				GetInfoDataRequest<LoginEntity>("/logout");
			}
			catch
			{ }
		}

		public void Logout() => this.LogOut();

		public SaveInfoEntity ResetPassword(UserEntity user, string newPassword)
		{
			// With a session key, the new password is sent encrypted as SafeNewPassword; without
			// one, it is sent plain as NewPassword.
			if (this.SessionKey != null)
			{
				var request = new JObject();
				request.Add("userName", user.UserSecurity.Name);
				request.Add("SafeNewPassword", this.EncryptPassword(newPassword, this.SessionKey));

				try
				{
					return ResetPassword(request);
				}
				catch
				{ throw; }
			}

			{
				var request = new JObject();
				request.Add("userName", user.UserSecurity.Name);
				request.Add("NewPassword", newPassword);

				return ResetPassword(request);
			}
		}

		public SaveInfoEntity SaveAccount(SaveAccountInfoEntity accountInfo)
		{
			try
			{
				return this.PutRequest<SaveAccountInfoEntity>("/account/save", accountInfo);
			}
			catch (System.Net.WebException)
			{
				//Old RDMW 9 version doesn't support multi routes, falls back
				return this.PutRequest<SaveAccountInfoEntity>($"/account/save/{accountInfo}", accountInfo);
			}
		}

		public SaveInfoEntity SaveAccount(RemoteDesktopManager.Business.Models.UserProfileModel account)
		{
			return this.PutRequest<RemoteDesktopManager.Business.Models.UserProfileModel>("/account", account);
		}

		/// <summary>
		/// Tries PUT first and retries the same body with POST only on a WebException; any other
		/// exception propagates.
		/// </summary>
		private SaveInfoEntity ChangePassword(JObject request)
		{
			try
			{
				return PutRequest<JObject>("/password", request);
			}
			catch (System.Net.WebException)
			{
				return PostRequest<JObject>("/password", request);
			}
		}

		private void CleanLoginParameters(LoginParameters parameters)
		{
			// Turns the literal "nil" into null: a RepositoryID of "nil" becomes null, while "" or
			// any other value is left as is.
			if (!string.IsNullOrWhiteSpace(parameters.RepositoryID) && parameters.RepositoryID == "nil")
			{
				parameters.RepositoryID = null;
			}
		}

		private InfoDataEntity<LoginEntity> Login(string route, string userName, LoginParameters parameters)
		{
			parameters = parameters ?? new LoginParameters();

			// The new key is derived here but stored only after the server call returns, so a
			// request that throws leaves the previous SessionKey in place.
			byte[] newSessionKey = this.EncryptPassword(parameters);

			this.CleanLoginParameters(parameters);

			// Serialized after cleaning, so the request carries a null RepositoryID rather than
			// "nil"; the same parameters go under both field names.
			JObject jParameters = JObject.FromObject(parameters);

			JObject request = new JObject();
			request.Add("userName", userName);
			request.Add("LoginParameters", jParameters);
			request.Add("RDMOLoginParameters", jParameters);

			InfoDataEntity<LoginEntity> loginEntity = this.GetInfoDataFromBodyRequest<JObject, LoginEntity>(route, request);

			// TokenId is replaced only when data came back, while SessionKey below is set either
			// way.
			if (loginEntity.Data != null)
			{
				this.TokenId = loginEntity.Data.TokenId;
			}

			this.SessionKey = newSessionKey;

			return loginEntity;
		}

		private SaveInfoEntity ResetPassword(JObject request)
		{
			return PutRequest<JObject>("/resetpassword", request);
		}
	}
}
