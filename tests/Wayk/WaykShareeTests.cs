using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using WaykSharee;
using WaykView;
using Xunit;
using Viewer = WaykSharee.WaykSharee;

namespace Daldevel.Tests.Wayk
{
	/// <summary>The Wayk Now viewer against the stand-in of its native core (stubs/NowNative) and the peer it holds.</summary>
	public class WaykShareeTests : IDisposable
	{
		const string PeerId = "123456789";
		const ushort ClipboardRight = 2;
		const ushort ExecRight = 4;

		readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		readonly uint[] screen = Enumerable.Range(0, 8 * 6).Select(i => 0xFF000000u | (uint)i * 0x010203u).ToArray();
		readonly TestRenderer renderer = new TestRenderer();
		readonly List<string> certificates = new List<string>();
		Viewer sharee;

		public WaykShareeTests()
		{
			Directory.CreateDirectory(folder);
			NowPeer.SetPeer(PeerId, "admin", "secret", folder, 1u << ClipboardRight);
			NowPeer.SetScreen(8, 6, screen);
		}

		public void Dispose()
		{
			Free();
			renderer.Dispose();
			Directory.Delete(folder, true);
		}

		/// <summary>A viewer of the peer by its id through the Wayk Den, that trusts the certificate the peer shows.</summary>
		Viewer Create(string password)
		{
			var settings = new WaykShareeSettings
			{
				Hostname = PeerId, AuthType = 2, Password = password, AuthTimeout = 10,
				UseWaykDen = true, DenAddress = "wss://den.localhost", Language = "en"
			};
			sharee = new Viewer(settings) { Renderer = renderer };
			sharee.OnVerifyCertificate += (iface, cert, result, flags) =>
			{
				var data = IntPtr.Zero;
				var length = (int)sharee.GetRawData(cert, ref data);
				certificates.Add(Marshal.PtrToStringAnsi(data, length));
				return sharee.AddException(sharee.GetCertStore(), cert, settings.Hostname, settings.Port);
			};
			return sharee;
		}

		Viewer Open()
		{
			Assert.True(Create("secret").Open().Succeeded);
			return sharee;
		}

		void Free()
		{
			sharee?.Close();
			sharee?.FreeSharee();
			sharee = null;
		}

		[Fact]
		public void ConnectsToAPeerIdAndTrustsItsCertificateFromThenOn()
		{
			var authenticated = 0;
			Create("secret").OnAuthSuccess += (ctx, success) => ++authenticated;

			Assert.True(sharee.Open().Succeeded);
			Assert.Equal(1, authenticated);
			Assert.StartsWith("CN=" + PeerId + ",", certificates.Single());

			Free();
			Open();
			Assert.Single(certificates);

			// Closed, the viewer's session ends: a command no longer runs on the peer.
			sharee.Close();
			Assert.Equal(IntPtr.Zero, sharee.SendCommand("touch closed"));
			Assert.False(File.Exists(Path.Combine(folder, "closed")));
		}

		[Fact]
		public void ARefusedPasswordFailsTheConnectionWithItsReason()
		{
			var failures = 0;
			Create("wrong").OnAuthFailure += (ctx, failure) => ++failures;

			var result = sharee.Open();

			Assert.False(result.Succeeded);
			Assert.Equal("Authentication failed", result.Error.Message);
			Assert.Equal(1, failures);
		}

		[Fact]
		public void DrawsThePeerScreenAndSendsItInput()
		{
			Open();
			Assert.Equal(screen, renderer.Pixels());
			Assert.Equal(new Rectangle(0, 0, 8, 6), renderer.Updated);
			Assert.Equal("[0] 8x6 +0+0", sharee.GetAvailableDisplays().Keys.Single());

			var position = (x: 0, y: 0);
			sharee.MousePosition += (ctx, input, flags, x, y) => { position = (x, y); return 1; };
			sharee.HandleMouseDown(MouseButtons.Left, MouseButtons.Left, 5, 3);
			sharee.HandleVirtualKeyCodeDown(0x41);

			Assert.Equal((5, 3, 1), (NowPeer.Get("mouse.x"), NowPeer.Get("mouse.y"), NowPeer.Get("mouse.buttons")));
			Assert.Equal((5, 3), position);
			Assert.Equal((0x41, 1), (NowPeer.Get("key.code"), NowPeer.Get("key.flags")));
			// Delete is an extended key, not the numpad's decimal point.
			sharee.HandleVirtualKeyCodeDown(0x2E);
			Assert.Equal(0x12E, NowPeer.Get("key.code"));

			Assert.False(sharee.GetViewOnlyMode());
			sharee.ToggleViewOnlyMode();
			Assert.True(sharee.GetViewOnlyMode());
		}

		[Fact]
		public void SendsAFileToThePeer()
		{
			var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			var data = new byte[40000];
			new Random(1).NextBytes(data);
			File.WriteAllBytes(path, data);
			var updates = 0;
			var finished = IntPtr.Zero;
			Open().FileTransferUpdate += (channel, s) => ++updates;
			sharee.FileTransferFinish += (channel, s) => { finished = s; return 1; };

			var session = IntPtr.Zero;
			try
			{
				Assert.Equal(1, sharee.SendFile(ref session, path));
			}
			finally
			{
				File.Delete(path);
			}

			Assert.NotEqual(IntPtr.Zero, session);
			Assert.Equal(session, finished);
			Assert.Equal(3, updates);
			Assert.Equal(40000UL, sharee.GetTransferSize(session));
			Assert.Equal(data, File.ReadAllBytes(Path.Combine(folder, Path.GetFileName(path))));
		}

		[Fact]
		public void RunsACommandAndHandsBackItsSession()
		{
			var output = new StringBuilder();
			var result = (session: IntPtr.Zero, status: 0u);
			Open().OnOutput += (channel, s, text, length, eof, param) =>
			{
				output.Append(Marshal.PtrToStringAnsi(text, (int)length));
				return 1;
			};
			sharee.OnExecResult += (channel, s, status, param) => { result = (s, status); return 1; };

			var session = sharee.SendCommand("echo hello; exit 3");

			Assert.NotEqual(IntPtr.Zero, session);
			Assert.Equal((session, 3u), result);
			Assert.Equal("hello\n", output.ToString());
		}

		[Fact]
		public void GetsTheRightsThePeerGrantsAndRunsTheClipboard()
		{
			var enabled = new List<ushort>();
			var refused = (id: (ushort)0, reason: (ushort)0);
			Open().AccessControlEnable += (ctx, access, id) => { enabled.Add(id); return 1; };
			sharee.AccessControlFailure += (ctx, access, id, reason) => { refused = (id, reason); return 1; };

			Assert.True(sharee.GetAccessControlCanEnabled(ClipboardRight));
			sharee.SendRequest(ClipboardRight);
			sharee.SendRequest(ExecRight);

			Assert.Equal(new[] { ClipboardRight }, enabled);
			Assert.True(sharee.GetAccessControlEnabled(ClipboardRight));
			Assert.False(sharee.GetAccessControlEnabled(ExecRight));
			Assert.Equal(ExecRight, refused.id);
			Assert.Equal("Refused by the peer", sharee.GetReasonText(refused.id, refused.reason));
			Assert.Equal(1, NowPeer.Get("clipboard"));
		}
	}
}
