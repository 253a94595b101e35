using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Accounts;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Stubs.FileHosts;
using Dropbox.Api;
using Xunit;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// The data sources kept as a file on a file host, each against its server on loopback: two entries saved, read
	/// back after a restart from the new data source object that the options give, one deleted, a wrong password or key.
	/// </summary>
	public class FileHostDataSourceTests
	{
		private readonly List<string> prompts = new List<string>();
		private string dropboxToken;

		[Fact]
		public void FtpKeepsTheEntriesInItsFileAndRefusesAWrongPassword()
		{
			using (var server = DebianServer.Ftp("rdm", "Secret-1"))
			{
				FtpConnectionDataSource Ftp(string password) => new FtpConnectionDataSource
				{
					Name = "FTP",
					Filename = "Connections.xml",
					FtpConnection = new FtpConnection { Host = "127.0.0.1", Port = server.Port, UserName = "rdm", Password = password, PassiveMode = true }
				};

				Forget(SaveReadBackAndDelete(Ftp("Secret-1")));

				Program.Start(Answer);
				Assert.False(Ftp("wrong").Initialize());
				Assert.True(Prompted("ShowMessage", "PermissionDenied"));
				Application.Shutdown();
			}
		}

		[Fact]
		public void S3KeepsTheEntriesInItsObjectAndReportsAWrongKeyOrBucket()
		{
			using (var server = new S3Server("AKIASTANDIN", "rdm-vault"))
			{
				S3ConnectionDataSource S3(string accessKeyId, string bucketName) => new S3ConnectionDataSource
				{
					Name = "S3",
					S3Provider = S3ProviderType.Offline,
					ServiceURL = server.Address,
					AccessKeyId = accessKeyId,
					SecretAccessKey = "stand-in secret",
					BucketName = bucketName,
					KeyName = "Connections.xml"
				};

				Forget(SaveReadBackAndDelete(S3("AKIASTANDIN", "rdm-vault")));
				Assert.True(Prompted("ShowOKCancelConfirmationMessage", MsgResources.S3FileNotFoundDoYouWantUsToCreateIt));

				Program.Start(Answer);
				Assert.Empty(S3("AKIAWRONG", "rdm-vault").GetConnections());
				Assert.True(Prompted("ShowErrorMessage", MsgResources.PleaseCheckTheProvidedAWSCredentials));
				Assert.Empty(S3("AKIASTANDIN", "no-such-bucket").GetConnections());
				Assert.True(Prompted("ShowErrorMessage", MsgResources.S3BucketNotFound));
				Application.Shutdown();
			}
		}

		[Fact]
		public void SftpKeepsTheEntriesInItsFileAndRefusesAWrongKey()
		{
			var key = DebianServer.NewSshKey();
			using (var server = DebianServer.Sftp(key.PublicKey))
			{
				SFTPConnectionDataSource Sftp(string privateKey, string fileName) => new SFTPConnectionDataSource
				{
					Name = "SFTP",
					Filename = server.Folder + fileName,
					FtpConnection = new FtpConnection { Host = "127.0.0.1", Port = server.Port, UserName = Environment.UserName, PrivateKeyType = PrivateKeyType.Text, PrivateKeyData = privateKey }
				};

				Forget(SaveReadBackAndDelete(Sftp(key.PrivateKey, "/Connections.xml")));
				Assert.True(Prompted("ShowGenericModalMessageDialog", "127.0.0.1"));

				Program.Start(Answer);
				var missingFolder = Sftp(key.PrivateKey, "/missing/Connections.xml");
				Assert.True(missingFolder.Initialize());
				Assert.Contains(MsgResources.UnableToLoadTheData, Assert.Throws<Exception>(() => missingFolder.SaveConnection(new Connection { Name = "web02" })).Message);
				Assert.Throws<NetworkErrorException>(() => Sftp(DebianServer.NewSshKey().PrivateKey, "/Connections.xml").Initialize());
				Application.Shutdown();
			}
		}

		[Fact]
		public void WebDavKeepsTheEntriesInItsFileAndRefusesAWrongPassword()
		{
			using (var server = DebianServer.WebDav("rdm", "Secret-1"))
			{
				WebDavConnectionDataSource WebDav(string password) => new WebDavConnectionDataSource
				{
					Name = "WebDAV",
					Filename = "Connections.xml",
					WebDavConnection = new WebDavConnection { Host = "127.0.0.1", Port = server.Port, UserName = "rdm", Password = password, Directory = "" }
				};

				var copy = SaveReadBackAndDelete(WebDav("Secret-1"));
				// An entry of WebDAV type stays when another entry is saved.
				Assert.Equal(true, copy.SaveConnection(new Connection { Name = "dav01", ConnectionType = ConnectionType.WebDAV, Host = "10.0.0.9" }));
				Assert.Equal(true, copy.SaveConnection(new Connection { Name = "web04", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.10" }));
				Assert.Equal(new[] { "dav01", "db01", "web04" }, copy.GetConnections().Select(c => c.Name).OrderBy(n => n));
				// A save the server refuses (its folder is gone) is reported as failed.
				System.IO.Directory.Delete(System.IO.Path.Combine(server.Folder, "files"), true);
				Assert.Equal(false, copy.SaveConnection(new Connection { Name = "web05", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.11" }));
				System.IO.Directory.CreateDirectory(System.IO.Path.Combine(server.Folder, "files"));
				Forget(copy);

				Program.Start(Answer);
				Assert.False(WebDav("wrong").Initialize());
				Application.Shutdown();
			}
		}

		[Fact]
		public void DropboxKeepsTheEntriesInItsFileAsksForAnotherTokenAndGoesOfflineWhenUnreachable()
		{
			dropboxToken = "stand-in token";
			DropBoxConnectionDataSource copy;
			using (var server = new DropboxServer(dropboxToken))
			{
				DropboxClient.BaseAddress = new Uri(server.Address);
				Program.Start(Answer);
				OptionManager.Options.DisableInternetCheck = true;
				OptionManager.SaveOptions();
				Application.Shutdown();
				var dataSource = new DropBoxConnectionDataSource { Name = "Dropbox", FileName = "Connections.xml", OfflineMode = OfflineMode.ReadOnly };
				copy = (DropBoxConnectionDataSource)SaveReadBackAndDelete(dataSource);
				Assert.True(Prompted("GetDropboxAccessToken", string.Empty));

				prompts.Clear();
				copy.UserToken = "expired";
				Assert.Equal(new[] { "db01" }, copy.GetConnections().Select(c => c.Name));
				Assert.True(Prompted("GetDropboxAccessToken", string.Empty));
				Assert.Equal(dropboxToken, copy.UserToken);

				// Loaded online as the host does, the three entries reach the offline copy.
				copy.SaveConnection(new Connection { Name = "web02", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.7" });
				copy.SaveConnection(new Connection { Name = "web03", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.8" });
				ConnectionManager.LoadConnections(copy);
				Application.Shutdown();
			}

			// The server is stopped: after a restart the data source cannot be reached, and the error handler the host
			// hands the error to goes offline once the user chooses to. A new process has no data source loaded.
			ConnectionManager.ClearLoadedDataSource();
			Program.Start(Answer);
			var offline = DataSourceManager.FindDataSource(copy.ID);
			Assert.True(DataSourceManager.SelectDataSource(offline.ID));
			var error = Assert.Throws<TryGoOfflineException>(() => ConnectionManager.LoadConnections(offline));
			Assert.True(((ErrorService)ServiceContainer.Resolve<IErrorService>()).HandleError(error));
			Assert.True(OfflineManager.IsOffline);
			var names = new[] { "db01", "web02", "web03" };
			Assert.Equal(names, OfflineManager.PreloadConnections(offline).Select(c => c.Name).OrderBy(n => n));
			ConnectionManager.LoadConnections(offline);
			Assert.Equal(names, ConnectionManager.Connections.Select(c => c.Name).OrderBy(n => n));
			DropboxClient.BaseAddress = null;
			OptionManager.Options.DisableInternetCheck = false;
			Forget(offline);
		}

		private object Answer(MethodInfo method, object[] args)
		{
			prompts.Add(method.Name + ": " + string.Join(" | ", args.Select(a => Convert.ToString(a))));
			switch (method.Name)
			{
				case "ShowGenericModalMessageDialog":
					return Android.App.Result.Ok; // trust the SSH server's key
				case "ShowOKCancelConfirmationMessage":
					return true;
				case "GetDropboxAccessToken":
					return dropboxToken;
				case "ShowUnableToConnectToDataSource":
					return System.Windows.Forms.DialogResult.Yes; // go offline
				default:
					return HostPrompt.DefaultAnswer(method, args);
			}
		}

		private bool Prompted(string method, string text)
		{
			return prompts.Any(p => p.StartsWith(method + ":") && p.Contains(text));
		}

		/// <summary>
		/// Starts the application, adds the data source to the options, opens it, saves two entries with it; restarts,
		/// reads them back with the data source that the options give and deletes one. The application stays started.
		/// </summary>
		private BaseConnectionDataSource SaveReadBackAndDelete(BaseConnectionDataSource dataSource)
		{
			Program.Start(Answer);
			OptionManager.Options.DataSourceList.Add(dataSource);
			OptionManager.SaveOptions();
			Assert.True(DataSourceManager.SelectDataSource(dataSource.ID));
			Assert.True(dataSource.Initialize());
			Assert.Empty(dataSource.GetConnections());
			var web = new Connection { Name = "web01", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.5" };
			Assert.Equal(true, dataSource.SaveConnection(web));
			Assert.Equal(true, dataSource.SaveConnection(new Connection { Name = "db01", ConnectionType = ConnectionType.SSHShell, Host = "10.0.0.6" }));
			Application.Shutdown();

			Program.Start(Answer);
			var copy = DataSourceManager.FindDataSource(dataSource.ID);
			Assert.NotSame(dataSource, copy);
			Assert.True(DataSourceManager.SelectDataSource(copy.ID));
			Assert.True(copy.Initialize());
			Assert.Equal(new[] { "db01", "web01" }, copy.GetConnections().Select(c => c.Name).OrderBy(n => n));
			Assert.True(copy.DeleteConnection(web));
			Assert.Equal(new[] { "db01" }, copy.GetConnections().Select(c => c.Name));
			return copy;
		}

		private static void Forget(BaseConnectionDataSource dataSource)
		{
			OptionManager.Options.DataSourceList.Remove(OptionManager.Options.DataSourceList.First(d => d.ID == dataSource.ID));
			DataSourceManager.SelectDataSource(DataSourceManager.GetDefaultDataSource().ID);
			OptionManager.SaveOptions();
			Application.Shutdown();
		}
	}
}
