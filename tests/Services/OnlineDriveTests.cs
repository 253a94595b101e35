using System;
using System.Linq;
using System.Text;
using Daldevel.IdentityModel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;
using RDMOServer = Daldevel.Stubs.RDMO.RDMOServer;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// The Online Drive (an XML file kept by the vendor cloud) against the stand-in of the cloud. The subscription the
	/// drive needs is not granted: the tests call the data source as the guarded path would.
	/// </summary>
	public class OnlineDriveTests
	{
		private const string Email = "ann@example.com";
		private const string Password = "Cloud-Pass-1";

		[Fact]
		public void EntriesSavedOnTheDriveAreReadByANewDataSource()
		{
			using (var server = new RDMOServer())
			{
				server.AddUser(Email, Password);
				var browser = new SignInBrowser(Email, Password);
				Program.Start(browser.Answer);
				ManagerAuthenticationHelper.Authority = server.BaseAddress;
				OptionManager.Options.DisableInternetCheck = true;
				var drive = new DaldevelOnlineDriveConnectionDataSource { Name = "Drive", Server = server.BaseAddress, UserName = Email, FileName = "online.dot" };
				drive.GetDataSourceSettings();
				Assert.True(drive.IsLogged);
				drive.SaveConnection(new Connection { Name = "Intranet", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.5" });
				drive.SaveConnection(new Connection { Name = "Files", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.6" });

				var copy = new DaldevelOnlineDriveConnectionDataSource { Name = "Drive", Server = server.BaseAddress, UserName = Email, FileName = "online.dot" };
				copy.GetDataSourceSettings();
				Assert.Equal(new[] { "Files 10.0.0.6", "Intranet 10.0.0.5" }, copy.GetConnections().Select(c => c.Name + " " + c.Host).OrderBy(n => n));
				Assert.Equal(1, browser.Shown);
				OptionManager.Options.DisableInternetCheck = false;
				drive.Dispose();
				copy.Dispose();
				Application.Shutdown();
			}
		}

		[Fact]
		public void ThePrivateVaultOfTheOnlineDataSourceIsKeptOnItsDrive()
		{
			using (var server = new RDMOServer())
			{
				server.AddUser(Email, Password);
				Program.Start(new SignInBrowser(Email, Password).Answer);
				ManagerAuthenticationHelper.Authority = server.BaseAddress;
				OptionManager.Options.DisableInternetCheck = true;
				var online = new RDMOConnectionDataSource { Name = "Cloud", Server = server.BaseAddress, UserName = Email, PrivateVaultConnectionType = PrivateVaultConnectionType.Master, PrivateVaultFileName = "private.dot" };
				online.Login();
				Assert.True(online.RDMOSecurity.IsPrivateVaultSupported);
				var vault = Assert.IsType<PrivateVaultDaldevelOnlineDriveConnectionDataSource>(online.CreatePrivateVaultDataSource());
				vault.GetDataSourceSettings();
				vault.SaveConnection(new Connection { Name = "My bank", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.7" });

				var copy = new RDMOConnectionDataSource { Name = "Cloud", Server = server.BaseAddress, UserName = Email, PrivateVaultConnectionType = PrivateVaultConnectionType.Master, PrivateVaultFileName = "private.dot" };
				var copyVault = copy.CreatePrivateVaultDataSource();
				copyVault.GetDataSourceSettings();
				Assert.Equal("My bank", Assert.Single(copyVault.GetConnections()).Name);
				vault.Dispose();
				copyVault.Dispose();
				OptionManager.Options.DisableInternetCheck = false;
				Application.Shutdown();
			}
		}

		[Fact]
		public void AFileUploadedToItsDriveAddressIsReadBackAndNotSentAgainUnchanged()
		{
			using (var server = new RDMOServer())
			{
				server.AddUser(Email, Password);
				Program.Start(null);
				ManagerAuthenticationHelper.Authority = server.BaseAddress;
				var client = new RDMOWebApiClient(new DaldevelOnlineDriveConnectionDataSource { Server = server.BaseAddress });
				Assert.Equal(RDMOLoginResult.Error, client.Login(Email, "wrong", false, "Drive", null).Result);
				Assert.Equal(RDMOLoginResult.Success, client.Login(Email, Password, false, "Drive", null).Result);
				var url = client.GetDriveConnectionsFileUrl("hosts.csv");

				Assert.Null(WebBrowserManager.ReadBytesFromWebIfModifiedSince(url, DateTime.MinValue));
				WebBrowserManager.SaveFileStreamToWeb(url, "name;host\nweb;10.0.0.5");
				var read = WebBrowserManager.ReadBytesFromWebIfModifiedSince(url, DateTime.MinValue);
				Assert.Equal("name;host\nweb;10.0.0.5", Encoding.UTF8.GetString(read.ByteArray));
				Assert.Null(WebBrowserManager.ReadBytesFromWebIfModifiedSince(url, read.LastModified));
				Application.Shutdown();
			}
		}
	}
}
