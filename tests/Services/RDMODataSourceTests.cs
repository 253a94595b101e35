using System;
using System.Linq;
using System.Text;
using Daldevel.IdentityModel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;
using RDMOServer = Daldevel.Stubs.RDMO.RDMOServer;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// The RDM Online data source against the stand-in of the vendor cloud. Its licence check (applying a licence, the
	/// trial of advanced data sources) stays closed: the tests call the data source as the guarded path would.
	/// </summary>
	public class RDMODataSourceTests
	{
		private const string Email = "ann@example.com";
		private const string Password = "Cloud-Pass-1";

		private static RDMOConnectionDataSource Start(RDMOServer server, SignInBrowser browser)
		{
			server.AddUser(Email, Password);
			Program.Start(browser.Answer);
			ManagerAuthenticationHelper.Authority = server.BaseAddress;
			return new RDMOConnectionDataSource { Name = "Cloud", Server = server.BaseAddress, UserName = Email, DataSourceID = server.DataSourceID.ToString() };
		}

		[Fact]
		public void EntriesSavedOnlineAreReadBackWithTheirVersionsAndDeleted()
		{
			using (var server = new RDMOServer())
			{
				var browser = new SignInBrowser(Email, Password);
				var dataSource = Start(server, browser);
				Assert.Equal(RDMOLoginResult.Success, dataSource.Login().Result);
				dataSource.SaveDataSourceSettings(new DataSourceSettings { AutoLockTimeOut = 7 });
				var web = new Connection { Name = "Intranet", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.5" };
				var files = new Connection { Name = "Files", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.6" };
				Assert.False(dataSource.SaveConnection(web));
				Assert.False(dataSource.SaveConnection(files));
				web.Host = "10.0.0.50";
				Assert.True(dataSource.SaveConnection(web));
				dataSource.RDMOAttachment.SaveAttachment(new AttachmentItem { ID = Guid.NewGuid(), ConnectionID = files.ID, Title = "Notes" }, "notes.txt", Encoding.UTF8.GetBytes("rack 4"));

				var copy = new RDMOConnectionDataSource { Name = "Cloud", Server = server.BaseAddress, UserName = Email, DataSourceID = server.DataSourceID.ToString() };
				Assert.Equal(7, copy.GetDataSourceSettings().AutoLockTimeOut);
				Assert.Equal(1, browser.Shown);
				var read = copy.GetConnections().OrderBy(c => c.Name).ToArray();
				Assert.Equal(new[] { "Files 10.0.0.6", "Intranet 10.0.0.50" }, read.Select(c => c.Name + " " + c.Host));
				var version = Assert.Single(copy.RDMOLog.GetHistory(web.ID));
				Assert.Contains("10.0.0.5<", copy.RDMOLog.GetHistoryData(web.ID, version.ID));
				var attachment = Assert.Single(copy.RDMOAttachment.GetAttachments(read[0]));
				Assert.Equal("rack 4", Encoding.UTF8.GetString(copy.RDMOAttachment.GetDocument(attachment)));

				Assert.True(copy.DeleteConnection(read[1]));
				Assert.Equal("Files", Assert.Single(dataSource.GetConnections()).Name);
				Application.Shutdown();
			}
		}

		[Fact]
		public void UsersAndGroupsAreKeptOnlineAndTheUserSeatCheckStaysClosed()
		{
			using (var server = new RDMOServer())
			{
				var dataSource = Start(server, new SignInBrowser(Email, Password));
				dataSource.Login();
				var security = dataSource.RDMOSecurity;
				Assert.Equal(Email, security.CurrentLoggedUserName);
				Assert.True(security.IsSystemAdministrator);
				Assert.True(security.IsMaximumUserReached);

				var group = new GroupInfoEntity { ID = Guid.NewGuid(), Name = "Ops" };
				Assert.Equal(SaveDataRowResult.Success, security.SaveGroupInfo(group));
				var user = UserEntity.Create();
				user.UserSecurity.ID = Guid.NewGuid();
				user.UserSecurity.Name = "bob@example.com";
				Assert.Equal(SaveDataRowResult.Success, security.SaveUser(user, false, null, null, new[] { group.ID }, SaveUserElement.All));
				var copy = UserEntity.Create();
				copy.UserSecurity.ID = Guid.NewGuid();
				copy.UserSecurity.Name = "bob@example.com";
				Assert.Equal(SaveDataRowResult.Failure, security.SaveUser(copy, false, null, null, null, SaveUserElement.All));

				Assert.Equal(new[] { Email, "bob@example.com" }, security.GetUsers().Select(u => u.UserSecurity.Name));
				Assert.Equal("Ops", Assert.Single(security.GetGroupInfos(user.UserSecurity.ID)).Name);
				Assert.True(security.DeleteUser(user));
				Assert.Equal(Email, Assert.Single(security.GetUsers()).UserSecurity.Name);
				Application.Shutdown();
			}
		}

		[Fact]
		public void ConnectionLogsAreWrittenOnlineAndListed()
		{
			using (var server = new RDMOServer())
			{
				var dataSource = Start(server, new SignInBrowser(Email, Password));
				dataSource.Login();
				var entry = new Connection { Name = "Intranet", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.5" };
				var other = new Connection { Name = "Files", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.6" };
				var logID = Guid.NewGuid();
				dataSource.RDMOLog.LogConnectionOpened(new LogConnectionOpenedInfo(entry, dataSource.ID.ToString(), null, "Opened", Email, logID) { StartDateTime = DateTime.Now });
				dataSource.RDMOLog.LogConnectionOpened(new LogConnectionOpenedInfo(other, dataSource.ID.ToString(), null, "Opened", Email, null) { StartDateTime = DateTime.Now });
				dataSource.RDMOLog.LogConnectionClosed(new LogConnectionClosedInfo(logID.ToString(), dataSource.ID.ToString(), null, entry, "done", false, 5) { EndDateTime = DateTime.Now });

				var log = Assert.Single(dataSource.RDMOLog.GetLog(new LogFilter { ConnectionID = entry.ID }));
				Assert.Equal(new object[] { "Intranet", "Opened", true }, new object[] { log.ConnectionName, log.Message, log.EndDateTime != null });
				Assert.Equal(other.ID, Assert.Single(dataSource.RDMOLog.GetOpenedConnections()).ConnectionID);
				Assert.Equal(new[] { SecurityManager.CurrentWindowsUserName }, dataSource.RDMOLog.GetUserNames());
				Application.Shutdown();
			}
		}

		[Fact]
		public void TheOfflineCopyWrittenOnlineIsReadWhenTheCloudIsDown()
		{
			RDMOConnectionDataSource dataSource;
			using (var server = new RDMOServer())
			{
				dataSource = Start(server, new SignInBrowser(Email, Password));
				dataSource.OfflineMode = OfflineMode.ReadOnly;
				dataSource.Login();
				dataSource.SaveConnection(new Connection { Name = "Intranet", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.5" });
				foreach (var connection in dataSource.GetConnections())
					OfflineManager.Merge(connection, dataSource);
				OfflineManager.Save(dataSource);
			}

			var copy = new RDMOConnectionDataSource { ID = dataSource.ID, Name = "Cloud", Server = dataSource.Server, UserName = Email, OfflineMode = OfflineMode.ReadOnly };
			Assert.Throws<TryGoOfflineException>(() => copy.GetConnections());
			Assert.True(OfflineManager.OfflineModeAvailable(copy));
			Assert.Equal("Intranet", Assert.Single(OfflineManager.PreloadConnections(copy)).Name);
			Application.Shutdown();
		}
	}
}
