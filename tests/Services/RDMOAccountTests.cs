using Daldevel.IdentityModel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.WebAuthentication;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.RemoteDesktopManager.Services;
using RDMOServer = Daldevel.Stubs.RDMO.RDMOServer;
using Xunit;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// The vendor account, against the stand-in of the vendor cloud: the sign-in (browser with PKCE, application
	/// password, refresh) and what RDMOManager does with the signed-in account.
	/// </summary>
	public class RDMOAccountTests
	{
		private const string Email = "ann@example.com";
		private const string Password = "Cloud-Pass-1";

		[Fact]
		public void BrowserSignInGivesTokensThatRefreshOnceAndAWrongPasswordGivesNone()
		{
			using (var server = new RDMOServer())
			{
				server.AddUser(Email, Password);
				var browser = new SignInBrowser(Email, Password);
				Program.Start(browser.Answer);
				ManagerAuthenticationHelper.Authority = server.BaseAddress;
				var authentication = new WebAuthentication(CloudManager.CreateAuthenticationContext());

				var credentials = authentication.Authenticate(Email);
				Assert.Equal(Email, credentials.UserName);
				Assert.Equal(credentials.RefreshToken, LucidManager.GetRefreshToken(Email));

				var refreshed = authentication.RefreshToken(credentials.RefreshToken);
				Assert.False(string.IsNullOrEmpty(refreshed.Item2));
				Assert.NotEqual(credentials.BearerToken, refreshed.Item2);
				Assert.Equal((string.Empty, string.Empty), authentication.RefreshToken(credentials.RefreshToken));

				Assert.False(string.IsNullOrEmpty(authentication.ApplicationPasswordToken(Email, Password)));
				Assert.Equal(string.Empty, authentication.ApplicationPasswordToken(Email, "wrong"));
				browser.Password = "wrong";
				Assert.Null(authentication.Authenticate(Email));
				Application.Shutdown();
			}
		}

		[Fact]
		public void TheAccountSignsInOnceSendsAnErrorReportAndHoldsNoLicence()
		{
			using (var server = new RDMOServer())
			{
				server.AddUser(Email, Password);
				var browser = new SignInBrowser(Email, "wrong");
				Program.Start(browser.Answer);
				ManagerAuthenticationHelper.Authority = server.BaseAddress;
				OptionManager.Options.RDMOUrl = server.BaseAddress;

				Assert.False(RDMOManager.Login(false, true));
				Assert.True(RDMOManager.WebProxy.UserCanceled);
				browser.Password = Password;
				Assert.True(RDMOManager.Login(false, true));
				Assert.Equal(Email, RDMOManager.WebProxy.Email);

				Assert.True(RDMOManager.SendErrorMessage("The sync failed"));
				Assert.Contains("The sync failed", Assert.Single(server.SentMessages));
				Assert.Empty(RDMOManager.GetUserLicenses());
				Assert.Equal(RDMOSaveResult.Forbidden, RDMOManager.SaveUserLicense(new RDMOUserLicense()));

				RDMOManager.Logout(true);
				Assert.False(RDMOManager.IsLogged);
				Assert.False(RDMOManager.SendErrorMessage("Not signed in"));
				Assert.Equal(2, browser.Shown);
				Application.Shutdown();
			}
		}
	}
}
