using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Services.Managers;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class EntrySessionTests
	{
		[Fact]
		public void OpeningAnEntryHandsItsSessionToTheHostAndTracksIt()
		{
			var prompts = EntryHost.Start();
			var ssh = EntryHost.Add(new Connection { Name = "ssh01", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1", HostUserName = "root" });
			var vnc = EntryHost.Add(new Connection { Name = "vnc01", ConnectionType = ConnectionType.VNC, Host = "127.0.0.1" });
			var disabled = EntryHost.Add(new Connection { Name = "old01", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1", Status = "Disabled" });
			var count = Android.App.Application.StartedActivities.Length;

			var results = new[] { ssh, vnc }.Select(c => ConnectionManager.OpenConnection(c, OpenConnectionMode.Default)).ToArray();

			var handed = EntryHost.Handed(count);
			Assert.Equal(new object[] { ssh.ID, ConnectionType.SSHShell, "root", vnc.ID, ConnectionType.VNC }, new object[] { handed[0].ID, handed[0].ConnectionType, handed[0].HostUserName, handed[1].ID, handed[1].ConnectionType });
			Assert.All(results, r => Assert.True(OpenedConnectionManager.IsOpened(r.Connection)));
			Assert.Equal(new[] { vnc.ID.ToString(), ssh.ID.ToString() }, File.ReadAllLines(FileManager.CurrentMruFileName).Take(2));

			Assert.Null(ConnectionManager.OpenConnection(disabled, OpenConnectionMode.Default));
			Assert.Equal(count + 2, Android.App.Application.StartedActivities.Length);
			Assert.Equal("ShowWarningMessage", prompts.Last());
			Application.Shutdown();

			// Shutting down ends the tracking of the sessions still open: the watch stops.
			Assert.False(OpenedConnectionManager.HasTrackedConnections);
		}

		[Fact]
		public void QuickConnectOpensANewEntryOfTheChosenType()
		{
			var prompts = EntryHost.Start();
			var count = Android.App.Application.StartedActivities.Length;
			var telnet = new TcpListener(IPAddress.Loopback, 0);
			telnet.Start();
			var port = ((IPEndPoint)telnet.LocalEndpoint).Port;

			Assert.True(QuickConnectManager.QuickConnect(new QuickConnectParameter { QuickConnectType = QuickConnectType.RDP, HostName = "127.0.0.1", UserName = "admin" }));
			Assert.True(QuickConnectManager.QuickConnect(new QuickConnectParameter { QuickConnectType = QuickConnectType.TelnetRaw, HostName = "127.0.0.1", Port = port }));
			telnet.Stop();

			var handed = EntryHost.Handed(count);
			Assert.Equal(new object[] { ConnectionType.RDPConfigured, "127.0.0.1", "admin", ConnectionType.TelnetRaw, "127.0.0.1", port },
				new object[] { handed[0].ConnectionType, handed[0].Host, handed[0].HostUserName, handed[1].ConnectionType, handed[1].Host, handed[1].HostPort });

			// Nothing listens on the port any more: the user is asked whether to go on, and cancels.
			QuickConnectManager.QuickConnect(new QuickConnectParameter { QuickConnectType = QuickConnectType.TelnetRaw, HostName = "127.0.0.1", Port = port });
			Assert.Equal("ShowCustomConfirmationMessage", prompts.Last());
			Assert.Equal(count + 2, Android.App.Application.StartedActivities.Length);

			// A web address typed without its scheme opens as a web page.
			Assert.True(QuickConnectManager.QuickConnect(new QuickConnectParameter { QuickConnectType = QuickConnectType.HttpHttps, HostName = "intranet.example.lan" }));
			Assert.Equal("http://intranet.example.lan", EntryHost.Handed(count + 2).Single().WebBrowserUrl);
			Application.Shutdown();
		}

		[Fact]
		public void PreparingAnEntryResolvesItsCredentialsAndAlternateHost()
		{
			string choice = "10.0.0.8";
			var prompts = EntryHost.Start((method, args) => method.Name == "ShowSelectFromStringList" ? choice : HostPrompt.DefaultAnswer(method, args));
			var credential = EntryHost.Add(new Connection { Name = "svc account", ConnectionType = ConnectionType.Credential });
			credential.Credentials.UserName = "svc";
			credential.Credentials.Password = "s3cret";
			var ssh = EntryHost.Add(new Connection { Name = "ssh02", ConnectionType = ConnectionType.SSHShell, Host = "10.0.0.2", CredentialConnectionID = credential.ID.ToString() });
			var rdp = EntryHost.Add(new Connection { Name = "rdp02", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.7", AlternateHostList = new[] { "10.0.0.8" }, AlternateHostMode = AlternateHostMode.Ask });

			var preparedSsh = ConnectionManager.Prepare(ssh, true, true, true);
			var preparedRdp = ConnectionManager.Prepare(rdp, true, true, true);

			Assert.Equal(new[] { "svc", "s3cret", "10.0.0.8" }, new[] { preparedSsh.HostUserName, preparedSsh.HostPassword, preparedRdp.Host });
			Assert.Equal("10.0.0.7", rdp.Host);

			// The user closes the choice of the host: the entry is not opened.
			choice = null;
			Assert.Null(ConnectionManager.Prepare(rdp, true, true, true));
			Assert.Equal("ShowSelectFromStringList", prompts.Last());
			Application.Shutdown();
		}

		[Fact]
		public void EveryTypeTheCodeCreatesHasItsDescriptorAndSupport()
		{
			EntryHost.Start();
			var rdp = new Connection { ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.9" };
			var person = new Connection { ConnectionType = ConnectionType.Contact };
			person.MetaInformation.ContactType = ContactConnectionType.Person;

			Assert.Equal(3389, ConnectionTypeManager.GetDefaultPort(rdp));
			Assert.Equal("Person", ContactTypeManager.Find(person.MetaInformation.ContactType, null).Name);
			Assert.All(new[] { ConnectionType.RDPConfigured, ConnectionType.TelnetRaw, ConnectionType.ARD, ConnectionType.SSHShell }, type => Assert.NotNull(ConnectionTypeManager.Find(type, null)));
			Assert.True(ConnectionTypeManager.IsSupported(ConnectionType.SSHShell, null));

			// Telnet is listed as not supported on this platform; an add-on that is not installed has no descriptor.
			Assert.False(ConnectionTypeManager.IsSupported(ConnectionType.Telnet, null));
			Assert.False(ConnectionTypeManager.IsSupported(ConnectionType.AddOn, Guid.NewGuid().ToString()));
			Application.Shutdown();
		}
	}
}
