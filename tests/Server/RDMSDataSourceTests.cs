using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Server.ApiWrapper;
using Daldevel.Server.EntryNextAction;
using Daldevel.Server.Managers.Pam.Enums;
using Daldevel.Server.Pam.Dto;
using Daldevel.Stubs.RDMS;
using Xunit;

namespace Daldevel.Tests.Server
{
	/// <summary>
	/// The RDM Server data source against the stand-in server, from the program's start. The data source is an advanced
	/// one that the edition check keeps from being made current: the tests call its own members as opening it would.
	/// </summary>
	public class RDMSDataSourceTests
	{
		/// <summary>What the user types in the login and two-factor dialogs.</summary>
		private sealed class Typed : IRDMSLoginResult, IRDMS2FLoginResult
		{
			public bool Canceled { get; set; }

			public bool GoOffline => false;

			public string Password { get; set; }

			public string UserName { get; set; }

			public string ValidationCode { get; set; }
		}

		/// <summary>
		/// Answers the host's prompts as a user would: the login dialog with the name and password, the progress by
		/// running its work, the two-factor dialog with the code that <paramref name="code"/> reads (cancel without).
		/// </summary>
		private static Func<MethodInfo, object[], object> User(string name, string password, Func<string> code = null, Func<MethodInfo, object[], object> other = null)
		{
			return User(name, () => password, code, other);
		}

		private static Func<MethodInfo, object[], object> User(string name, Func<string> password, Func<string> code, Func<MethodInfo, object[], object> other)
		{
			return (method, args) =>
			{
				switch (method.Name)
				{
					case "ShowRDMSLogin":
						return new Typed { UserName = name, Password = password() };
					case "ShowWaitProgress":
						(args.ElementAtOrDefault(1) as Action)?.Invoke();
						return null;
					case "ShowInvalid2FACredentials":
					case "ShowInvalid2FACredentialsLocked":
						return new Typed { ValidationCode = code?.Invoke(), Canceled = code == null };
				}

				return (other ?? HostPrompt.DefaultAnswer)(method, args);
			};
		}

		/// <summary>Starts the program; the RDM Server data source is refused as the current one and logged in on its own.</summary>
		private static RDMSConnectionDataSource Open(RDMSServer server, Func<MethodInfo, object[], object> user, bool login = true)
		{
			RemoteDesktopManager.Host.Program.Start(user);
			var dataSource = new RDMSConnectionDataSource { Name = "RDM Server", Server = server.BaseAddress.Replace("/api/", string.Empty) };
			ConnectionManager.DataSource = dataSource;
			Assert.NotSame(dataSource, ConnectionManager.DataSource);

			if (login)
				dataSource.Login();
			return dataSource;
		}

		/// <summary>Opens the data source as alice (security and settings loaded) and saves one entry.</summary>
		private static Connection OpenWithEntry(RDMSServer server, out RDMSConnectionDataSource dataSource)
		{
			server.AddUser("alice", "pa55word", null);
			dataSource = Open(server, User("alice", "pa55word"));
			Assert.True(SecurityManager.LoadSecurity(dataSource));
			dataSource.GetDataSourceSettings();
			var entry = new Connection { Name = "Web", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.7" };
			dataSource.SaveConnection(entry);
			return entry;
		}

		private static System.Security.SecureString Secure(string text)
		{
			return new NetworkCredential(string.Empty, text).SecurePassword;
		}

		private static string Code(SmtpReceiver mail, string to)
		{
			var message = mail.Messages.Last();
			Assert.StartsWith(to + ": ", message);
			return Regex.Match(message, @"\b\d{6}\b").Value;
		}

		private static DPSServerInstanceBase MailSettings(SmtpReceiver mail)
		{
			return new DPSServerInstanceBase { EmailEnabled = true, EmailHost = "127.0.0.1", EmailPort = mail.Port, EmailSendAs = "rdms@localhost" };
		}

		/// <summary>
		/// The data source is made as the program makes a new one and kept in the saved options (selecting it is refused
		/// by the edition check); it sees the entries saved on the server change, and the options are read back at the
		/// next start.
		/// </summary>
		[Fact]
		public void EntriesSavedOnTheServerAreListedWhenTheDataSourceOpensAndDeletedThere()
		{
			using (var server = new RDMSServer())
			{
				server.AddUser("alice", "pa55word", null);
				RemoteDesktopManager.Host.Program.Start(User("alice", "pa55word"));
				var dataSource = (RDMSConnectionDataSource)Activator.CreateInstance(DataSourceTypeManager.FindType("RDMSConnectionDataSource"));
				DataSourceTypeManager.SetDefaultSettings(dataSource);
				dataSource.Name = "RDM Server";
				dataSource.Server = server.BaseAddress.Replace("/api/", string.Empty);
				OptionManager.Options.DataSourceList.Add(dataSource);
				OptionManager.SaveOptions();
				DataSourceManager.SelectDataSource(dataSource.ID);
				Assert.NotSame(dataSource, DataSourceManager.DataSource);
				dataSource.Login();
				Assert.True(SecurityManager.LoadSecurity(dataSource));
				Assert.Equal("alice", SecurityManager.GetCurrentLoggedInUser().UserSecurity.Name);
				dataSource.GetDataSourceSettings();
				Assert.Empty(dataSource.GetConnections());
				Assert.False(dataSource.HasSecurityChanged());

				var web = new Connection { Name = "Web", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.7" };
				var share = new Connection { Name = "Share", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.8", Group = "Files" };
				dataSource.SaveConnection(web);
				dataSource.SaveConnection(share);
				Assert.True(dataSource.HasSecurityChanged());
				dataSource.GetDataSourceSettings();
				var listed = dataSource.GetConnections().OrderBy(c => c.Name).ToArray();
				Assert.Equal(new[] { "Share|10.0.0.8|Files", "Web|10.0.0.7|" }, listed.Select(c => c.Name + "|" + c.Host + "|" + c.Group));

				Assert.True(dataSource.DeleteConnection(web));
				dataSource.GetDataSourceSettings();
				Assert.Equal(share.ID, dataSource.GetConnections().Single().ID);
				dataSource.Logoff();
				Application.Shutdown();

				RemoteDesktopManager.Host.Program.Start(null);
				Assert.Equal(dataSource.Server, ((RDMSConnectionDataSource)DataSourceManager.FindDataSource(dataSource.ID)).Server);
				DataSourceManager.DeleteConnectionDataSource(dataSource.ID.ToString());
				Application.Shutdown();
			}
		}

		[Fact]
		public void AWrongPasswordIsRefusedAndTheRightOneOpensASession()
		{
			using (var server = new RDMSServer())
			{
				server.AddUser("alice", "pa55word", null);
				var typed = new Queue<string>(new[] { "wrong", "pa55word" });
				var dataSource = Open(server, User("alice", typed.Dequeue, null, null), false);

				Assert.Contains("Invalid user name or password", Assert.Throws<RDMSLoginException>(() => dataSource.Login()).Message);
				Assert.False(dataSource.IsLogged);

				dataSource.Login();
				Assert.True(dataSource.IsLogged);
				Assert.Equal("alice", dataSource.LoggedUserName);
				Assert.True(dataSource.ValidateToken());
				dataSource.Logoff();
				Assert.Null(dataSource.LoginInfo);
				Application.Shutdown();
			}
		}

		[Fact]
		public void TheCodeEmailedByTheServerCompletesTheLoginAfterAWrongOne()
		{
			using (var mail = new SmtpReceiver())
			using (var server = new RDMSServer { Settings = MailSettings(mail) })
			{
				server.AddUser("alice", "pa55word", "alice@example.com");
				var typed = new Queue<Func<string>>(new Func<string>[] { () => "000000", () => Code(mail, "alice@example.com") });
				var dataSource = Open(server, User("alice", "pa55word", () => typed.Dequeue()()));

				Assert.True(dataSource.IsLogged);
				Assert.Empty(typed);
				Assert.Contains("two factor validation code", mail.Messages.Single());
				Assert.Equal(TwoFactorAuthenticationType.Email, dataSource.TwoFactorInfo.AuthenticationType);
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void TheCodeSentByEmailToTheSmsGatewayCompletesTheLogin()
		{
			using (var mail = new SmtpReceiver())
			using (var server = new RDMSServer { Settings = MailSettings(mail) })
			{
				server.AddUser("bob", "pw", null, "5550100@sms.localhost");
				var dataSource = Open(server, User("bob", "pw", () => Code(mail, "5550100@sms.localhost")));

				Assert.True(dataSource.IsLogged);
				Assert.Contains("Your validation code is", mail.Messages.Single());
				Assert.Equal(new object[] { TwoFactorAuthenticationType.SMS, "5550100@sms.localhost" }, new object[] { dataSource.TwoFactorInfo.AuthenticationType, dataSource.TwoFactorInfo.AccountName });
				Assert.Contains("not fully configured", new RDMSService().SendTwoFactorSmsTwilio(null, null, null, dataSource.TwoFactorInfo).ErrorMessage);
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void TheCodeSentByTwilioCompletesTheLoginAndAWrongTokenIsRefused()
		{
			using (var twilio = new TwilioServer("AC5550100", "t0ken"))
			using (var server = new RDMSServer { TwilioAccountSid = twilio.AccountSid, TwilioAuthToken = "t0ken", TwilioFrom = "+15550199" })
			{
				SmsManager.TwilioApiUrl = twilio.BaseAddress;
				server.AddUser("bob", "pw", null, "+15550100");
				var dataSource = Open(server, User("bob", "pw", () => Regex.Match(twilio.Messages.Single(), @"^\+15550100: .*\b(\d{6})\b").Groups[1].Value));

				Assert.True(dataSource.IsLogged);
				var info = new TwoFactorInfo { AccountName = "+15550100", ValidationCode = "123456" };
				Assert.Equal("Authenticate", new RDMSService().SendTwoFactorSmsTwilio(twilio.AccountSid, "wrong", "+15550199", info).ErrorMessage);
				Assert.Single(twilio.Messages);
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void EveryTwoFactorKindHasADescriptorThatAcceptsOnlyAConfiguredSetUp()
		{
			RemoteDesktopManager.Host.Program.Start(null);
			var service = (TwoFactorService)ServiceContainer.Resolve<ITwoFactorService>();
			var dataSource = new RDMSConnectionDataSource();
			foreach (var type in new[] { TwoFactorAuthenticationType.Email, TwoFactorAuthenticationType.GoogleAuthenticator, TwoFactorAuthenticationType.Yubikey, TwoFactorAuthenticationType.Duo, TwoFactorAuthenticationType.Radius, TwoFactorAuthenticationType.SMS })
			{
				Assert.Equal(type, service.Find(type).AuthenticationType);
				Assert.Same(service.Find(type), service.FindByName(type.ToString()));
			}

			var sms = new TwoFactorInfo { AuthenticationType = TwoFactorAuthenticationType.SMS, AccountName = "5550100" };
			Assert.False(service.ValidateDataSourceMode(sms, dataSource));
			sms.IsConfigured = true;
			Assert.True(service.ValidateDataSourceMode(sms, dataSource));
			Assert.False(service.ValidateDataSourceMode(new TwoFactorInfo { IsConfigured = true }, dataSource));
			Application.Shutdown();
		}

		[Fact]
		public void TheUserChangesTheOwnPasswordOnTheServer()
		{
			using (var server = new RDMSServer())
			{
				server.AddUser("alice", "pa55word", null);
				var dataSource = Open(server, User("alice", "pa55word"));
				var user = dataSource.Security.GetUser();
				string message;

				Assert.True(SecurityManager.LoadSecurity(dataSource));
				Assert.True(dataSource.Security.IsChangePasswordAllowed);
				Assert.False(dataSource.Security.ChangePassword(user, Secure("wrong"), Secure("n3w-pass"), out message));
				Assert.True(dataSource.Security.ChangePassword(user, Secure("pa55word"), Secure("n3w-pass"), out message));
				Assert.Equal(ServerLoginResult.LoginFailed, new RDMSWebClient(server.BaseAddress).LoginWithPartial("alice", new LoginParameters { Password = "pa55word" }).Data.Result);
				Assert.Equal(ServerLoginResult.Success, new RDMSWebClient(server.BaseAddress).LoginWithPartial("alice", new LoginParameters { Password = "n3w-pass" }).Data.Result);
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void AUserAskedForThePasswordAtEachLoginChangesItTwice()
		{
			using (var server = new RDMSServer())
			{
				server.AddUser("alice", "pa55word", null);
				var dataSource = Open(server, User("alice", "pa55word"), false);
				dataSource.PromptForPassword = true;
				OptionManager.Options.DataSourceList.Add(dataSource);
				dataSource.Login();
				var user = dataSource.Security.GetUser();
				string message;

				Assert.True(SecurityManager.LoadSecurity(dataSource));
				Assert.True(dataSource.Security.ChangePassword(user, Secure("pa55word"), Secure("n3w-pass"), out message));
				Assert.True(dataSource.Security.ChangePassword(user, Secure("n3w-pass"), Secure("th1rd-pass"), out message));
				Assert.Equal(ServerLoginResult.Success, new RDMSWebClient(server.BaseAddress).LoginWithPartial("alice", new LoginParameters { Password = "th1rd-pass" }).Data.Result);
				dataSource.Logoff();
				OptionManager.Options.DataSourceList.Remove(dataSource);
				Application.Shutdown();
			}
		}

		[Fact]
		public void AnExpiredPasswordIsChangedUnderThePolicyBeforeTheLoginCompletes()
		{
			using (var server = new RDMSServer())
			{
				server.AddUser("alice", "pa55word", null);
				server.ExpirePassword("alice");
				object policy = null;
				var dataSource = Open(server, User("alice", "pa55word", null, (method, args) =>
				{
					if (method.Name != "ShowRDMSChangePassword")
						return HostPrompt.DefaultAnswer(method, args);
					policy = args[3];
					return ((RDMSSecuritySubDataSource)args[1]).ChangePassword((Guid)args[0], "n3w-pass");
				}));

				Assert.True(dataSource.IsLogged);
				Assert.NotNull(policy);
				Assert.Equal(ServerLoginResult.Success, new RDMSWebClient(server.BaseAddress).LoginWithPartial("alice", new LoginParameters { Password = "n3w-pass" }).Data.Result);
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void APamCredentialIsCheckedOutForItsPasswordThenCheckedIn()
		{
			using (var server = new RDMSServer())
			{
				var credentialId = server.AddPamCredential("db-admin", "S3cret!");
				RDMSConnectionDataSource dataSource;
				OpenWithEntry(server, out dataSource);

				Assert.Equal(EntryActions.CredentialStartCheckout, dataSource.GetPamNextAction(credentialId).NextAction);
				Assert.Equal(CheckoutStatus.Active, dataSource.CheckoutPamCredential(new PamCheckout { CredentialID = credentialId, Reason = "patching", Duration = 30 }).Status);
				Assert.Equal(EntryActions.Ready, dataSource.GetPamNextAction(credentialId).NextAction);
				Assert.Equal("S3cret!", new NetworkCredential(string.Empty, dataSource.GetPamPassword(credentialId.ToString())).Password);
				Assert.True(dataSource.CheckInPamCredential(credentialId));
				Assert.Equal(EntryActions.CredentialStartCheckout, dataSource.GetPamNextAction(credentialId).NextAction);
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void TheServerBacksUpItsEntriesAndTellsItsTimeVersionsAndContent()
		{
			using (var server = new RDMSServer())
			{
				RDMSConnectionDataSource dataSource;
				OpenWithEntry(server, out dataSource);
				var job = new BackupJobEntity { ID = Guid.NewGuid() };

				Assert.Equal(SaveResult.Success, dataSource.SaveBackupJob(job).Result);
				dataSource.BackupNow();
				Assert.Single(dataSource.GetDatabaseBackupLogs(dataSource.GetBackupJob()));
				Assert.InRange(dataSource.CurrentUtcTime, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
				Assert.Single(dataSource.GetServerVersions());
				Assert.Contains("RDMS stand-in", dataSource.CreateDataSourceAnalysis());
				dataSource.Security.ResetServerCache(default(ServerCacheElement));
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void UsersRolesAndVaultsAddedOnTheServerAreListed()
		{
			using (var server = new RDMSServer())
			{
				RDMSConnectionDataSource dataSource;
				OpenWithEntry(server, out dataSource);
				var user = UserEntity.Create();
				user.UserSecurity.Name = "carol";
				var role = new RoleEntity { UserSecurity = new UserSecurityEntity { ID = Guid.NewGuid(), Name = "Operators" }, UserAccount = new UserAccountEntity() };
				var vault = new RepositoryEntity { ID = Guid.NewGuid(), Name = "Servers" };

				Assert.Equal(SaveDataRowResult.Created, dataSource.Security.SaveUser(user, false, "c4rol", null, null, default(SaveUserElement)));
				Assert.Equal(SaveDataRowResult.Created, dataSource.Security.SaveRole(role, null, default(SaveRoleElement)));
				Assert.Equal(SaveDataRowResult.Created, dataSource.Security.SaveRepository(vault));

				Assert.Equal(new[] { "alice", "carol" }, dataSource.Security.GetUsers().Select(u => u.UserSecurity.Name).OrderBy(n => n));
				Assert.Equal("Operators", dataSource.Security.GetRoles().Single().UserSecurity.Name);
				Assert.Contains(dataSource.Security.GetRepositories(), r => r.Name == "Servers");
				Assert.Equal(ServerLoginResult.Success, new RDMSWebClient(server.BaseAddress).LoginWithPartial("carol", new LoginParameters { Password = "c4rol" }).Data.Result);
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void SessionsLoggedOnTheServerAreReadBackWithTheirUserAndEndedWhenClosed()
		{
			using (var server = new RDMSServer())
			{
				RDMSConnectionDataSource dataSource;
				var entry = OpenWithEntry(server, out dataSource);
				var other = new Connection { Name = "Share", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.8" };
				dataSource.SaveConnection(other);
				var session = Guid.NewGuid();

				dataSource.Log.LogConnectionOpened(new LogConnectionOpenedInfo(entry, dataSource.ID.ToString(), null, "opened", null, session) { Comment = "patching" });
				dataSource.Log.LogConnectionOpened(new LogConnectionOpenedInfo(other, dataSource.ID.ToString(), null, "opened", null, null));
				Assert.Equal(2, dataSource.Log.GetOpenedConnections().Length);
				dataSource.Log.LogConnectionClosed(new LogConnectionClosedInfo(session.ToString(), dataSource.ID.ToString(), null, entry, "done", false, 60));
				var logged = dataSource.Log.GetLog(new LogFilter { ConnectionID = entry.ID }).Single();

				Assert.Equal(new object[] { entry.ID, "Web", "patching", (int)ConnectionLogMessage.Opened, "done" }, new object[] { logged.ConnectionID, logged.ConnectionName, logged.Comment, logged.MessageType, logged.ClosePrompt });
				Assert.True(logged.StartDateTime <= logged.EndDateTime);
				Assert.Equal(other.ID, dataSource.Log.GetOpenedConnections().Single().ConnectionID);
				Assert.Equal(new[] { EnvironmentUtils.MachineName }, dataSource.Log.GetMachineNames());
				Assert.Equal(new[] { SecurityManager.CurrentWindowsUserName }, dataSource.Log.GetUserNames());
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void AnEntryCheckedOutAndLockedOnTheServerIsFreedByCheckInAndRelease()
		{
			using (var server = new RDMSServer())
			{
				RDMSConnectionDataSource dataSource;
				var entry = OpenWithEntry(server, out dataSource);

				Assert.True(dataSource.State.CheckOut(entry, "patching", null));
				Assert.True(dataSource.State.LockEdit(entry));
				Assert.Equal("patching", dataSource.State.GetCheckOut(entry.ID.ToString()).Comment);
				Assert.Equal("alice", dataSource.State.GetLockEdit(entry.ID.ToString()).CreationUsername);
				Assert.Equal(new[] { "CheckedOut", "LockEdit" }, dataSource.State.GetAllConnectionStates().Select(s => s.State.ToString()).OrderBy(s => s));

				Assert.True(dataSource.State.CheckIn(entry.ID));
				Assert.True(dataSource.State.ReleaseLockEdit(entry.ID));
				Assert.Null(dataSource.State.GetCheckOut(entry.ID.ToString()));
				Assert.Empty(dataSource.State.GetAllConnectionStates());
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void AnAttachmentIsUploadedListedDownloadedAndDeleted()
		{
			using (var server = new RDMSServer())
			{
				RDMSConnectionDataSource dataSource;
				var entry = OpenWithEntry(server, out dataSource);
				var attachment = new AttachmentItem { ID = Guid.NewGuid(), ConnectionID = entry.ID, Title = "Runbook" };

				dataSource.Attachment.SaveAttachment(attachment, "/tmp/runbook.txt", Encoding.UTF8.GetBytes("restart the pool"));
				var listed = dataSource.Attachment.GetAttachments(entry).Single();
				Assert.Equal(new object[] { "Runbook", "runbook.txt", 16 }, new object[] { listed.Title, listed.Filename, listed.Size });
				Assert.Equal("restart the pool", Encoding.UTF8.GetString(dataSource.Attachment.GetDocument(listed)));

				dataSource.Attachment.DeleteAttachment(listed);
				Assert.Empty(dataSource.Attachment.GetAttachments(entry));
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void ToDosSavedForAnEntryAreReadBackByEntry()
		{
			using (var server = new RDMSServer())
			{
				RDMSConnectionDataSource dataSource;
				var entry = OpenWithEntry(server, out dataSource);
				var todo = new TodoEntity { ID = Guid.NewGuid(), ConnectionID = entry.ID, Name = "Renew the certificate", Status = 1 };

				dataSource.Todo.SaveTodo(todo);
				dataSource.Todo.SaveTodo(new TodoEntity { ID = Guid.NewGuid(), ConnectionID = Guid.NewGuid(), Name = "Other entry" });
				var read = dataSource.Todo.GetTodo(new TodoFilter { ConnectionID = entry.ID }).Single();

				Assert.Equal(new object[] { "Renew the certificate", SecurityManager.UserInfoID }, new object[] { read.Name, read.UserInfoID });
				dataSource.Logoff();
				Application.Shutdown();
			}
		}

		[Fact]
		public void HandbookPagesOfAnEntryAreCreatedUpdatedAndDeleted()
		{
			using (var server = new RDMSServer())
			{
				RDMSConnectionDataSource dataSource;
				var entry = OpenWithEntry(server, out dataSource);

				dataSource.Handbook.CreateHandbookPage(new ConnectionHandbookPage { ConnectionID = entry.ID.ToString(), Name = "Restart", Data = "Stop the pool." });
				var page = dataSource.Handbook.GetHandbookPages(entry).Single();
				Assert.Equal("alice", page.CreationUsername);

				page.Data = "Stop the pool, then start it.";
				dataSource.Handbook.UpdateHandbookPage(page);
				Assert.Equal("Stop the pool, then start it.", dataSource.Handbook.GetHandbookPages(entry).Single().Data);

				dataSource.Handbook.DeleteHandbookPage(page);
				Assert.Empty(dataSource.Handbook.GetHandbookPages(entry));
				dataSource.Logoff();
				Application.Shutdown();
			}
		}
	}
}
