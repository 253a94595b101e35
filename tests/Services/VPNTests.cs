using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class VPNTests
	{
		[Fact]
		public void AVPNOpensBeforeTheSessionAndCloses()
		{
			var prompts = EntryHost.Start();
			var service = new TcpListener(IPAddress.Loopback, 0);
			service.Start();
			var key = DebianServer.NewSshKey();
			using (var sshd = DebianServer.Sftp(key.PublicKey))
			{
				var tunnel = EntryHost.Add(new Connection { Name = "bastion", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1", HostPort = sshd.Port, HostUserName = Environment.UserName });
				tunnel.Terminal.PrivateKeyType = PrivateKeyType.Text;
				tunnel.Terminal.PrivateKeyData = key.PrivateKey;
				var rdp = Entry(ConnectionType.RDPConfigured, ((IPEndPoint)service.LocalEndpoint).Port, VPNApplication.ExistingSSH);
				rdp.VPN.ExistingSessionID = tunnel.ID.ToString();
				var vnc = Entry(ConnectionType.VNC, 5900, VPNApplication.Cisco);
				var count = Android.App.Application.StartedActivities.Length;

				var tunnelled = VPNManager.OpenVPN(rdp);
				var cisco = VPNManager.OpenVPN(vnc);

				Assert.True(tunnelled.Opened && cisco.Opened);
				using (var client = new TcpClient("127.0.0.1", rdp.HostPort))
				using (service.AcceptTcpClient())
				{
					Assert.NotEqual(((IPEndPoint)service.LocalEndpoint).Port, rdp.HostPort);
				}

				var intent = Android.App.Application.StartedActivities.Skip(count).Single();
				Assert.Equal(new[] { vnc.ID.ToString(), "Open" }, new[] { EntryHost.Handed(count)[0].ID.ToString(), intent.GetStringExtra(HostConnector.ExtraMode) });
				Assert.True(VPNManager.CloseVPN(tunnelled) && VPNManager.CloseVPN(cisco));
				Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", rdp.HostPort));

				// A VPN opened by custom commands has no opener on this platform.
				Assert.Null(VPNManager.OpenVPN(Entry(ConnectionType.SSHShell, 22, VPNApplication.Custom)));

				// Set to connect, an entry opens its tunnel before the host receives its session; with a key that
				// cannot be read, the tunnel is not opened and neither is the entry. It is not pinged: the check of the
				// host before an open depends on the machine's network and its time limit, not on the VPN.
				var behind = EntryHost.Add(new Connection { Name = "behind", ConnectionType = ConnectionType.RDPConfigured, Host = "127.0.0.1", HostPort = ((IPEndPoint)service.LocalEndpoint).Port, PingConnectionMode = PingConnectionMethod.NoPing });
				behind.VPN.Application = VPNApplication.ExistingSSH;
				behind.VPN.ExistingSessionID = tunnel.ID.ToString();
				behind.VPN.Mode = VPNMode.AlwaysConnect;
				count = Android.App.Application.StartedActivities.Length;
				Assert.True(ConnectionManager.OpenConnection(behind, OpenConnectionMode.Default) != null, string.Join(", ", prompts));
				var handed = EntryHost.Handed(count).Single();
				Assert.NotEqual(behind.HostPort, handed.HostPort);
				using (var client = new TcpClient("127.0.0.1", handed.HostPort))
				using (service.AcceptTcpClient())
				{
					Assert.True(VPNManager.CloseVPN(behind));
				}

				tunnel.Terminal.PrivateKeyData = "not a key";
				Assert.Null(ConnectionManager.OpenConnection(behind, OpenConnectionMode.Default));
				Assert.Equal(count + 1, Android.App.Application.StartedActivities.Length);

				tunnel.Terminal.PrivateKeyData = "-----BEGIN RSA PRIVATE KEY-----\nbm90IGEga2V5\n-----END RSA PRIVATE KEY-----";
				Assert.Null(ConnectionManager.OpenConnection(behind, OpenConnectionMode.Default));
				Assert.Equal(count + 1, Android.App.Application.StartedActivities.Length);
			}

			service.Stop();
			Application.Shutdown();
		}

		private static Connection Entry(ConnectionType type, int port, VPNApplication application)
		{
			var connection = new Connection { Name = application + " " + type, ConnectionType = type, Host = "127.0.0.1", HostPort = port };
			connection.VPN.Enabled = true;
			connection.VPN.Application = application;
			return connection;
		}
	}
}
