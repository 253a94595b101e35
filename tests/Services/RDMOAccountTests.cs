using System.Linq;
using Daldevel.IdentityModel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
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

		[Fact]
		public void EntriesBackedUpOnlineAreRestoredFromTheirBackup()
		{
			using (var server = new RDMOServer())
			{
				server.AddUser(Email, Password);
				Program.Start(new SignInBrowser(Email, Password).Answer);
				ManagerAuthenticationHelper.Authority = server.BaseAddress;
				OptionManager.Options.RDMOUrl = server.BaseAddress;
				var dataSource = DataSourceManager.GetDefaultDataSource();
				DataSourceManager.SelectDataSource(dataSource.ID);
				dataSource.BackupConnectionType = BackupConnectionType.OnlineBackup;
				dataSource.OnlineBackupDataSourceName = "Office";
				var entries = new[]
				{
					new Connection { Name = "Backed up 1", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.1.1" },
					new Connection { Name = "Backed up 2", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.1.2" }
				};

				BackupManager.BackupForce(dataSource, entries, 2);
				var backup = Assert.Single(RDMOManager.GetBackupHistory("Office"));
				Assert.Equal(new[] { "Office" }, RDMOManager.GetBackupDataSources());
				Assert.True(BackupManager.Restore(backup.ID.ToString()));
				ConnectionManager.LoadConnections(ConnectionManager.DataSource);
				var restored = ConnectionManager.Connections.Where(c => c.Name.StartsWith("Backed up")).ToArray();
				Assert.Equal(new[] { "10.0.1.1", "10.0.1.2" }, restored.Select(c => c.Host).OrderBy(h => h));
				foreach (var connection in restored)
					dataSource.DeleteConnection(connection);

				Assert.Equal(RDMODeleteResult.Success, RDMOManager.DeleteBackupHistory("Office", backup.ID));
				Assert.Null(RDMOManager.Restore("Office", backup.ID));
				dataSource.BackupConnectionType = BackupConnectionType.Undefined;
				dataSource.OnlineBackupDataSourceName = null;
				RDMOManager.Logout(true);
				Application.Shutdown();
			}
		}
	}
}
