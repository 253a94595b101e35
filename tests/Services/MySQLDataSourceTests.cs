using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using SecureString = System.Security.SecureString;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using MySql.Data.MySqlClient;
using Xunit;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// A MariaDB data source on the private MariaDB the tests start. It is an advanced data source: the edition and
	/// trial checks refuse to open it, so the tests begin behind them and call the data source's own members in the
	/// order that opening it does (initialize, create the schema, read the settings, load the security).
	/// </summary>
	public class MySQLDataSourceTests : IDisposable
	{
		private readonly MariaDbServer _server = new MariaDbServer();
		private readonly List<string> _prompts = new List<string>();
		private string _password;

		public void Dispose()
		{
			Application.Shutdown();
			_server.Dispose();
		}

		[Fact]
		public void ANewDatabaseGetsItsSchemaAndItsOwnerLogsInAsAdministrator()
		{
			var dataSource = Open(MariaDbServer.Owner, MariaDbServer.OwnerPassword);

			Assert.Contains("ShowFeatureNotSupported", _prompts);
			Assert.Equal(DatabaseUpdater.CurrentVersion, dataSource.Upgrader.DatabaseVersion);
			Assert.True(SecurityManager.GetCurrentLoggedInUser().UserSecurity.IsAdministrator);
			Assert.Null(SecurityManager.UserInfoID);
			Assert.DoesNotContain(dataSource.GetConnections(), c => c.ConnectionType != ConnectionType.RootConnection);
			Assert.Equal(dataSource.GetDataSourceSettings().DBID, dataSource.GetDataSourceSettings().DBID);
		}

		[Fact]
		public void AWrongPasswordIsRefused()
		{
			var dataSource = Create(MariaDbServer.Owner, "wrong");

			Assert.Throws<UserCancelConnectionException>(() => dataSource.Upgrader.IsUpgradeRequired);
			Assert.Equal(3, _prompts.Count(p => p == "ShowUnableToConnectToDataSource"));

			// A stored wrong password is refused by the server, not read as a database without a schema.
			dataSource.AlwaysAskForPassword = false;
			dataSource.Password = "wrong";
			Assert.Contains("Access denied", Assert.Throws<MySqlException>(() => dataSource.Upgrader.IsUpgradeRequired).Message);
		}

		[Fact]
		public void UsersAreCreatedListedResetAndDeletedWithTheirMariaDBLogin()
		{
			var dataSource = Open(MariaDbServer.Owner, MariaDbServer.OwnerPassword);
			var security = dataSource.Security;
			var user = NewUser("alice");

			Assert.Equal(SaveDataRowResult.Added, security.SaveUser(user, false, "Alice-Pa55", new SecuritySubDataSource.SaveUserInfoAdvancedCustomData(), null, SaveUserElement.All));
			Assert.Equal(1, _server.Execute("alice", "Alice-Pa55", "SELECT 1"));
			Assert.Equal(new[] { "alice" }, security.GetUsers().Select(u => u.UserSecurity.Name));

			Assert.True(security.ResetPassword(user, "Alice-New5"));
			Assert.Throws<MySqlException>(() => _server.Execute("alice", "Alice-Pa55", "SELECT 1"));
			Assert.Equal(1, _server.Execute("alice", "Alice-New5", "SELECT 1"));

			Assert.True(security.DeleteUser(user));
			Assert.Empty(security.GetUsers());
			Assert.Throws<MySqlException>(() => _server.Execute("alice", "Alice-New5", "SELECT 1"));
		}

		[Fact]
		public void AUserLogsInWithTheRightsGivenToIt()
		{
			var dataSource = Open(MariaDbServer.Owner, MariaDbServer.OwnerPassword);
			var user = NewUser("bob");
			dataSource.Security.SaveUser(user, false, "Bob-Pa55", new SecuritySubDataSource.SaveUserInfoAdvancedCustomData(), null, SaveUserElement.All);
			Application.Shutdown();

			var bob = Open("bob", "Bob-Pa55");

			var current = SecurityManager.GetCurrentLoggedInUser();
			Assert.Equal(new object[] { user.UserSecurity.ID, false, true }, new object[] { current.UserSecurity.ID, current.UserSecurity.IsAdministrator, current.UserSecurity.CanAdd });
			Assert.False(bob.Security.IsSystemAdministrator);
		}

		[Fact]
		public void RolesGroupsAndVaultsAreSavedListedAndDeleted()
		{
			var security = Open(MariaDbServer.Owner, MariaDbServer.OwnerPassword).Security;
			var role = new RoleEntity();
			role.UserAccount.FullName = role.UserSecurity.Name = "Operators";
			var group = new GroupInfoEntity { ID = Guid.NewGuid(), Name = "Ops", Description = "Operations" };
			var vault = new RepositoryEntity { ID = Guid.NewGuid(), Name = "Servers", Description = "" };
			var user = NewUser("carol");

			security.SaveRole(role, null, SaveRoleElement.All);
			security.SaveGroupInfo(group);
			security.SaveRepository(vault);
			security.SaveUser(user, false, "Carol-Pa55", new SecuritySubDataSource.SaveUserInfoAdvancedCustomData(), new[] { group.ID }, SaveUserElement.All);

			Assert.Equal(new[] { "Operators" }, security.GetRoles().Select(r => r.UserSecurity.Name));
			Assert.Equal(new[] { "carol" }, security.GetUsers().Select(u => u.UserSecurity.Name));
			Assert.Equal(new[] { "Ops" }, security.GetGroupInfos().Select(g => g.Name));
			Assert.Equal(new object[] { group.ID.ToString(), "Ops" }, security.GetAllUserGroupInfos().Rows.Cast<DataRow>().Single().ItemArray.Select(v => v.ToString()));
			Assert.Equal(new[] { group.ID }, security.GetUserGroupInfos(user.UserSecurity.ID));
			Assert.Contains(security.GetRepositories(), r => r.Name == "Servers");
			Assert.False(security.IsRepositoryEmpty(vault.ID));

			Assert.True(security.DeleteRole(role));
			Assert.True(security.DeleteGroupInfo(group.ID));
			Assert.True(security.DeleteRepository(vault.ID, null));
			Assert.Empty(security.GetRoles());
			Assert.Empty(security.GetGroupInfos());
			Assert.DoesNotContain(security.GetRepositories(), r => r.Name == "Servers");
		}

		[Fact]
		public void EntriesHandbookPagesAndTodosAreSavedReadAndDeleted()
		{
			var dataSource = Open(MariaDbServer.Owner, MariaDbServer.OwnerPassword);
			var entry = new Connection { Name = "Web server", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.5", Group = "Servers" };

			ConnectionManager.SaveConnection(dataSource, entry, null, ConnectionDataSourceDestination.Current);
			var saved = dataSource.GetConnections().Single(c => c.ID == entry.ID);
			Assert.Equal(new object[] { "Web server", "10.0.0.5", "Servers" }, new object[] { saved.Name, saved.Host, saved.Group });
			saved.Host = "10.0.0.6";
			ConnectionManager.SaveConnection(dataSource, saved, entry, ConnectionDataSourceDestination.Current);
			Assert.Equal("10.0.0.6", dataSource.GetConnections().Single(c => c.ID == entry.ID).Host);

			var page = new ConnectionHandbookPage { ID = Guid.NewGuid().ToString(), ConnectionID = entry.ID.ToString(), Name = "Restart", Data = "Stop IIS, then start it.", CreationDate = DateTime.UtcNow, ModifiedDate = DateTime.UtcNow };
			dataSource.Handbook.CreateHandbookPage(page);
			page.Data = "Recycle the pool.";
			dataSource.Handbook.UpdateHandbookPage(page);
			Assert.Equal("Recycle the pool.", dataSource.Handbook.GetHandbookPages(entry).Single().Data);

			var todo = new TodoEntity { ID = Guid.NewGuid(), ConnectionID = entry.ID, Name = "Patch", Priority = 2, CreationDate = DateTime.UtcNow };
			dataSource.Todo.SaveTodo(todo);
			Assert.Equal("Patch", dataSource.Todo.GetTodo(new TodoFilter { ConnectionID = entry.ID }).Single().Name);

			dataSource.Handbook.DeleteHandbookPage(page);
			Assert.True(dataSource.DeleteConnection(saved));
			Assert.Empty(dataSource.Handbook.GetHandbookPages(entry));
			Assert.DoesNotContain(dataSource.GetConnections(), c => c.ID == entry.ID);
		}

		[Fact]
		public void AnEntryCheckedOutAndLockedIsFreedByCheckInAndRelease()
		{
			var state = Open(MariaDbServer.Owner, MariaDbServer.OwnerPassword).State;
			var entry = new Connection { Name = "Web server", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.5" };

			Assert.True(state.CheckOut(entry, "patching", null));
			Assert.True(state.LockEdit(entry));
			Assert.Equal("patching", state.GetCheckOut(entry.ID.ToString()).Comment);
			Assert.Equal(ConnectionStateType.LockEdit, state.GetLockEdit(entry.ID.ToString()).State);
			Assert.Equal(new[] { "CheckedOut", "LockEdit" }, state.GetAllConnectionStates().Select(s => s.State.ToString()).OrderBy(s => s));

			Assert.True(state.ReleaseLockEdit(entry.ID));
			Assert.Equal("patching", state.GetCheckOut(entry.ID.ToString()).Comment);
			Assert.True(state.CheckIn(entry.ID));
			Assert.Null(state.GetCheckOut(entry.ID.ToString()));
			Assert.Null(state.GetLockEdit(entry.ID.ToString()));
		}

		[Fact]
		public void SessionLogsAreWrittenReadClosedAndDeleted()
		{
			var dataSource = Open(MariaDbServer.Owner, MariaDbServer.OwnerPassword);
			LogSessions(dataSource);
		}

		/// <summary>
		/// The log job on a database data source: a session is logged as opened (written behind the edition check of
		/// LogConnectionOpened, as it does once the check passes), read back, closed, and the logs of the vault before a
		/// date are deleted. On MariaDB the session, of the default vault (stored without one), is read as that vault's.
		/// </summary>
		internal static void LogSessions(BaseConnectionDataSource dataSource)
		{
			var entry = new Connection { Name = "Router", ConnectionType = ConnectionType.SSHShell, Host = "192.168.1.1" };
			var sessionID = Guid.NewGuid();
			var insertLog = typeof(LogSubDataSource).GetMethod("InsertLog", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(LogConnectionOpenedInfo) }, null);

			insertLog.Invoke(dataSource.Log, new object[] { new LogConnectionOpenedInfo(entry, dataSource.ID.ToString(), null, "Open session", "admin", sessionID) { SupportClose = true } });
			var opened = dataSource.Log.GetLog(new LogFilter { ConnectionID = entry.ID }).Single();
			Assert.Equal(new object[] { "Router", "Open session", null }, new object[] { opened.ConnectionName, opened.Message, opened.EndDateTime });

			if (dataSource is MySQLConnectionDataSource)
			{
				Assert.Equal("Router", dataSource.Log.GetAdministrationLog(new LogAdministrationFilter()).Single().ConnectionName);
				Assert.Single(dataSource.Log.GetLog(new LogFilter { ConnectionID = entry.ID, RepositoryID = ConnectionDefinitionManager.DefaultRepositoryID.ToString() }));
				Assert.Single(dataSource.Log.GetLog(new LogFilter { ConnectionID = entry.ID, UserName = opened.Username, MachineName = opened.MachineName }));
				Assert.Equal(entry.ID, dataSource.Log.GetOpenedConnections().Single().ConnectionID);
				Assert.Equal(opened.ID, dataSource.Log.GetOpenedConnectionInfo(entry.ID).Single().ID);
				Assert.Empty(dataSource.Log.GetHistoryDeleted());
			}

			dataSource.Log.LogConnectionClosed(new LogConnectionClosedInfo(sessionID.ToString(), dataSource.ID.ToString(), null, entry, null, false, 60));
			Assert.NotNull(dataSource.Log.GetLog(new LogFilter { ConnectionID = entry.ID }).Single().EndDateTime);

			Assert.True(dataSource.Log.DeleteLogs(new DeleteConnectionLogFilter { Date = DateTime.Now.AddDays(1) }));
			Assert.Empty(dataSource.Log.GetLog(new LogFilter { ConnectionID = entry.ID }));
		}

		private static UserEntity NewUser(string name)
		{
			var user = UserEntity.Create();
			user.UserSecurity.Name = name;
			user.UserSecurity.IsEnabled = true;
			user.UserSecurity.HasAccessRDM = true;
			user.UserSecurity.CanAdd = true;
			user.UserProfile = new UserProfileEntity { ID = user.UserSecurity.ID, FirstName = name };
			return user;
		}

		private MySQLConnectionDataSource Open(string user, string password)
		{
			var dataSource = Create(user, password);
			Assert.True(dataSource.Initialize());
			Assert.True(dataSource.Upgrader.Upgrade(false, null));
			Assert.NotNull(dataSource.GetDataSourceSettings());
			Assert.True(SecurityManager.LoadSecurity(dataSource));
			return dataSource;
		}

		/// <summary>
		/// Starts the application, adds a MariaDB data source that asks for its password (answered with the given
		/// one) and tries to select it, which the edition check refuses.
		/// </summary>
		private MySQLConnectionDataSource Create(string user, string password)
		{
			_password = password;
			Program.Start((method, args) =>
			{
				_prompts.Add(method.Name);
				return method.Name == "ShowMySQLLogin" ? new MySQLLogin { UserName = (string)args[0], Password = StringUtils.ToSecureString(_password) } : HostPrompt.DefaultAnswer(method, args);
			});

			var dataSource = (MySQLConnectionDataSource)Activator.CreateInstance(DataSourceTypeManager.FindType("MariaDBConnectionDataSource"));
			dataSource.Name = "MariaDB";
			dataSource.Host = "127.0.0.1";
			dataSource.Port = _server.Port;
			dataSource.Database = MariaDbServer.Database;
			dataSource.User = user;
			dataSource.AlwaysAskForPassword = true;
			OptionManager.Options.DataSourceList.Add(dataSource);

			DataSourceManager.SelectDataSource(dataSource.ID);
			Assert.NotSame(dataSource, DataSourceManager.DataSource);
			return dataSource;
		}

		/// <summary>
		/// What the user answers in the host's MySQL login dialog.
		/// </summary>
		private class MySQLLogin : IMySQLLoginResult
		{
			public bool Cancel => false;

			public SecureString Password { get; set; }

			public string UserName { get; set; }
		}
	}
}
