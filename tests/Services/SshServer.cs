using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// An OpenSSH server (Debian's sshd) on a free loopback port that lets the current user in with the key it makes;
	/// stopped by its process id.
	/// </summary>
	internal sealed class SshServer : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), "sshd-" + Guid.NewGuid().ToString("N"));
		private readonly Process process;

		public SshServer()
		{
			Directory.CreateDirectory(folder);
			Run("ssh-keygen", "-q -t ed25519 -N \"\" -f " + folder + "/host");
			Run("ssh-keygen", "-q -t rsa -b 2048 -m PEM -N \"\" -f " + folder + "/user");
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			File.WriteAllText(folder + "/config", "HostKey " + folder + "/host\nAuthorizedKeysFile " + folder + "/user.pub\nListenAddress 127.0.0.1\n"
				+ "UsePAM no\nStrictModes no\nPidFile none\nPasswordAuthentication no\nPubkeyAcceptedAlgorithms +ssh-rsa\n");
			process = Process.Start(new ProcessStartInfo("/usr/sbin/sshd", "-D -f " + folder + "/config -p " + Port) { UseShellExecute = false });
			for (var i = 0; i < 50 && !Accepts(); i++)
			{
				Thread.Sleep(100);
			}
		}

		public int Port { get; }

		public string PrivateKey => File.ReadAllText(folder + "/user");

		public string UserName => Environment.UserName;

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
			Directory.Delete(folder, true);
		}

		private static void Run(string fileName, string arguments)
		{
			using (var keygen = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false }))
			{
				keygen.WaitForExit();
			}
		}

		private bool Accepts()
		{
			try
			{
				using (new TcpClient("127.0.0.1", Port))
				{
					return true;
				}
			}
			catch (SocketException)
			{
				return false;
			}
		}
	}
}
