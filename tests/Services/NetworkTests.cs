using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class NetworkTests
	{
		// A loopback HTTP server (a free port) that answers each request with the status and body it is given and
		// keeps the request line it read.
		private sealed class LoopbackHttpServer : IDisposable
		{
			private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

			public LoopbackHttpServer(string status, string body)
			{
				listener.Start();
				Task.Run(() =>
				{
					while (true)
					{
						using (var client = listener.AcceptTcpClient())
						using (var stream = client.GetStream())
						{
							var reader = new StreamReader(stream, Encoding.ASCII);
							RequestLine = reader.ReadLine();
							while (!string.IsNullOrEmpty(reader.ReadLine()))
							{
							}

							var answer = Encoding.ASCII.GetBytes(string.Format("HTTP/1.1 {0}\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n{2}", status, body.Length, body));
							stream.Write(answer, 0, answer.Length);
						}
					}
				});
			}

			public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

			public string RequestLine { get; private set; }

			public void Dispose()
			{
				listener.Stop();
			}
		}

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		[Fact]
		public void PingAndUrlChecksAnswerAndTheEntryKeepsItsOnlineState()
		{
			Program.Start(null);
			OptionManager.Options.CheckForServerAvailability = true;
			var entry = new Connection { Name = "Loopback", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1" };

			Assert.True(PingManager.IsPingReachable("localhost"));
			Assert.True(PingManager.IsOnline(entry));
			Assert.Equal(ConnectionIsAvailable.Online, PingManager.GetIsOnlineResult(entry));

			// Without a ping program the check answers false.
			var path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", "/nonexistent");
			try
			{
				Assert.False(PingManager.IsPingReachable("127.0.0.1"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}

			using (var ok = new LoopbackHttpServer("200 OK", "up"))
			using (var missing = new LoopbackHttpServer("404 Not Found", "no"))
			{
				Assert.True(PingManager.IsUrlOnline("http://127.0.0.1:" + ok.Port + "/health"));
				Assert.False(PingManager.IsUrlOnline("http://127.0.0.1:" + missing.Port + "/health"));
			}

			OptionManager.Options.CheckForServerAvailability = false;
			Application.Shutdown();
		}

		[Fact]
		public void APortScanTellsAnOpenPortFromAClosedOne()
		{
			Program.Start(null);
			var open = new TcpListener(IPAddress.Loopback, 0);
			open.Start();
			var openPort = ((IPEndPoint)open.LocalEndpoint).Port;
			Task.Run(() => open.AcceptTcpClient());

			Assert.True(PingManager.ExecutePortScan("127.0.0.1", openPort));
			Assert.False(PingManager.ExecutePortScan("127.0.0.1", FreePort()));
			Assert.False(PingManager.ExecutePortScan("127.0.0.1", FreePort(), 1));
			// The port written after the host, as users often do.
			Assert.True(PingManager.IsOnline(new IsOnlineParameter("127.0.0.1:" + openPort) { Method = PingConnectionMethod.PortScan }));

			open.Stop();
			Application.Shutdown();
		}

		[Fact]
		public void NamesResolveAndThePublicAddressIsReadFromTheLookupPage()
		{
			Program.Start(null);
			var pingService = Kernel.PingService;

			Assert.Contains(pingService.ResolveHostIP("localhost"), new[] { "127.0.0.1", "::1" });
			Assert.Equal("10.1.2.3", pingService.ResolveHostIP("10.1.2.3"));
			// An unknown name is handed back as it was typed.
			Assert.Equal("no-such-host.invalid", pingService.ResolveHostIP("no-such-host.invalid"));
			Assert.NotEmpty(PingManager.GetHostIPAddresses("localhost", false));
			Assert.Empty(PingManager.GetHostIPAddresses("no-such-host.invalid", false));

			using (var lookup = new LoopbackHttpServer("200 OK", "<html><body>Current IP Address: 203.0.113.7</body></html>"))
			{
				PingManager.PublicIPLookupUrl = "http://127.0.0.1:" + lookup.Port + "/";
				Assert.Equal("203.0.113.7", PingManager.PublicIP);
			}

			Application.Shutdown();
		}

		[Fact]
		public void WakeOnLanSendsTheMagicPacketToTheEntryBroadcastAddress()
		{
			Program.Start(null);
			using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				var entry = new Connection { Name = "Desktop", ConnectionType = ConnectionType.RDPConfigured, Host = "desktop" };
				// Dashes in place of colons.
				entry.MetaInformation.MAC = "00-1A-2B-3C-4D-5E";
				entry.WakeOnLANBroadcastIPAddress = "127.0.0.1";
				entry.WakeOnLANPort = ((IPEndPoint)receiver.Client.LocalEndPoint).Port;

				Assert.True(((PingService)Kernel.PingService).WakeUp(entry));
				IPEndPoint from = null;
				receiver.Client.ReceiveTimeout = 5000;
				var packet = receiver.Receive(ref from);

				var mac = new byte[] { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E };
				Assert.Equal(Enumerable.Repeat((byte)0xFF, 6).Concat(Enumerable.Repeat(mac, 16).SelectMany(b => b)), packet);
			}

			Application.Shutdown();
		}

		[Fact]
		public void TheCustomProxySavedInTheOptionsCarriesTheRequests()
		{
			using (var proxy = new LoopbackHttpServer("200 OK", "ok"))
			{
				Program.Start(null);
				var settings = OptionManager.Options.DefaultProxy;
				settings.ProxySettingType = ProxySettingType.Custom;
				settings.Address = "127.0.0.1";
				settings.Port = proxy.Port;
				settings.BypassOnLocal = false;
				// A user name without asking for specific credentials: the default ones are used.
				settings.UserName = "ann";
				OptionManager.SaveOptions();
				Application.Shutdown();

				Program.Start(null);
				var request = WebRequest.Create("http://intranet.example/status");
				using (var response = request.GetResponse())
				using (var reader = new StreamReader(response.GetResponseStream()))
				{
					Assert.Equal("ok", reader.ReadToEnd());
				}

				Assert.Equal("GET http://intranet.example/status HTTP/1.1", proxy.RequestLine);
				Assert.Equal(new Uri("http://127.0.0.1:" + proxy.Port + "/"), WebRequest.DefaultWebProxy.GetProxy(new Uri("http://other.example/")));

				OptionManager.Options.DefaultProxy = new Option.ProxySettings();
				OptionManager.SaveOptions();
				WebRequest.DefaultWebProxy = null;
				Application.Shutdown();
			}
		}

		[Fact]
		public void RandomPortsStayInTheRangeAndAvoidTheExcludedOnes()
		{
			Program.Start(null);

			// The range given backwards.
			var ports = PortManager.RandomPorts(50010, 50000, excludedCustomPorts: new[] { 50003 }, numberOfPorts: 5);
			Assert.Equal(5, ports.Length);
			Assert.Equal(ports.OrderBy(p => p).Distinct(), ports);
			Assert.All(ports, p => Assert.InRange(p, 50000, 50010));
			Assert.DoesNotContain(50003, ports);
			Assert.Equal(-1, PortManager.RandomPort(1000, 2000));
			Assert.InRange(PortManager.RandomPort(1000, 2000, excludeRegisteredPorts: false), 1024, 2000);

			Application.Shutdown();
		}
	}
}
