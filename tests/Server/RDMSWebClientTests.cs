using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Server.ApiWrapper;
using Daldevel.Server.Managers.Pam.Enums;
using Daldevel.Server.Pam.Dto;
using Daldevel.Stubs.RDMS;
using Xunit;

namespace Daldevel.Tests.Server
{
	public class RDMSWebClientTests
	{
		private static RDMSWebClient LoggedIn(RDMSServer server, string name, string password)
		{
			var client = new RDMSWebClient(server.BaseAddress);
			Assert.Equal(ServerLoginResult.Success, client.LoginWithPartial(name, new LoginParameters { Password = password }).Data.Result);
			return client;
		}

		[Fact]
		public void LoginWithAnEmailedCodeOpensASessionThatLogoutCloses()
		{
			using (var server = new RDMSServer())
			{
				server.AddUser("alice", "pa55word", "alice@example.com");
				var client = new RDMSWebClient(server.BaseAddress);

				var first = client.LoginWithPartial("alice", new LoginParameters { Password = "pa55word" }).Data;
				Assert.Equal(ServerLoginResult.TwoFactor, first.Result);
				Assert.Equal(TwoFactorAuthenticationType.Email, first.TwoFactorEntity.TwoFactorAuthenticationType);

				var twoFactor = new StringWriter();
				new XmlSerializer(typeof(TwoFactorInfo)).Serialize(twoFactor, new TwoFactorInfo { ValidationCode = server.SentEmails.Single().Split(' ').Last() });
				var second = client.LoginWithPartial("alice", new LoginParameters { Password = "pa55word", Twofactor = twoFactor.ToString() }).Data;

				Assert.Equal(ServerLoginResult.Success, second.Result);
				Assert.Equal("alice", client.GetCurrentUser(new LoginParameters()).Data.UserSecurity.Name);
				Assert.True(client.ValidateToken().Data);
				client.Logout();
				var closed = Assert.Throws<WebException>(() => client.ValidateToken());
				Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)closed.Response).StatusCode);
			}
		}

		[Fact]
		public void ChangedPasswordReplacesTheOldOneOnlyWhenTheOldOneIsGiven()
		{
			using (var server = new RDMSServer())
			{
				server.AddUser("bob", "old-pass", null);
				var client = LoggedIn(server, "bob", "old-pass");

				Assert.Equal(SaveResult.Invalid, client.ChangePassword("wrong", "new-pass").Result);
				Assert.Equal(SaveResult.Success, client.ChangePassword("old-pass", "new-pass").Result);

				var other = new RDMSWebClient(server.BaseAddress);
				Assert.Equal(ServerLoginResult.LoginFailed, other.LoginWithPartial("bob", new LoginParameters { Password = "old-pass" }).Data.Result);
				Assert.Equal(ServerLoginResult.Success, other.LoginWithPartial("bob", new LoginParameters { Password = "new-pass" }).Data.Result);
			}
		}

		[Fact]
		public void CheckedOutPamCredentialGivesItsPasswordUntilCheckIn()
		{
			using (var server = new RDMSServer())
			{
				var userId = server.AddUser("carol", "pw", null);
				var credentialId = server.AddPamCredential("db-admin", "S3cret!");
				var client = LoggedIn(server, "carol", "pw");

				var checkout = client.CheckoutPamCredential(new PamCheckout { CredentialID = credentialId, Reason = "patching", Duration = 30 }).Data;
				Assert.Equal(CheckoutStatus.Active, checkout.Status);
				Assert.Equal(userId, checkout.UserID);
				Assert.Equal("S3cret!", new NetworkCredential(string.Empty, client.GetPamPassword(credentialId).Data).Password);

				Assert.Equal(SaveResult.Success, client.PamCheckin(userId, credentialId));
				Assert.Equal(CheckoutStatus.Ended, client.GetPamCheckoutForCredential(credentialId).Data.Single().Status);
			}
		}

		[Fact]
		public void PamRefusalsAndUnknownCredentialsBecomeResultCodes()
		{
			using (var server = new RDMSServer())
			{
				var userId = server.AddUser("dave", "pw", null);
				var credentialId = server.AddPamCredential("web-root", "hunter2");
				var client = LoggedIn(server, "dave", "pw");

				var password = client.GetPamPassword(credentialId);
				Assert.Equal(SaveResult.AccessDenied, password.Result);
				Assert.Null(password.Data);
				Assert.Equal(SaveResult.DataNotFound, client.PamCheckin(userId, Guid.NewGuid()));
			}
		}

		[Fact]
		public void BackupRunsAreLoggedAndDiagnosticCountsWhatWasSaved()
		{
			using (var server = new RDMSServer())
			{
				server.AddUser("admin", "pw", null);
				var client = LoggedIn(server, "admin", "pw");
				var job = new BackupJobEntity { ID = Guid.NewGuid() };
				var repository = new RepositoryEntity { ID = Guid.NewGuid(), Name = "Ops" };

				client.SaveBackupJob(job);
				client.SaveRepository(repository);
				client.SaveConnection(new ConnectionInfoEntity { ID = Guid.NewGuid(), RepositoryID = repository.ID, Data = "<Connection />" });
				client.BackupNow();

				Assert.Equal(job.ID, client.GetBackupJob().Data.ID);
				Assert.Single(client.GetDatabaseBackupLogs(job.ID.ToString()).Data);
				var diagnostic = client.GetServerDiagnostic().Data;
				Assert.Equal(1, diagnostic.RepositoryCount);
				Assert.Equal(1, diagnostic.EntryCount);
			}
		}
	}
}
