using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// A server of a Debian package (.ci/run installs it), started for a test on a free loopback port with its own
	/// folder and configuration, and stopped by its process id.
	/// </summary>
	internal sealed class DebianServer : IDisposable
	{
		private readonly Process process;

		private DebianServer(string folder, int port, string fileName, string arguments)
		{
			Folder = folder;
			Port = port;
			process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false });
			for (var i = 0; i < 100; i++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", port))
						return;
				}
				catch (SocketException)
				{
					Assert(!process.HasExited, fileName + " stopped");
					Thread.Sleep(100);
				}
			}

			throw new TimeoutException(fileName + " does not listen on port " + port);
		}

		/// <summary>The server's own folder: its configuration and the files it serves.</summary>
		public string Folder { get; }

		public int Port { get; }

		/// <summary>python3-pyftpdlib: FTP for one user who may write, passive or active.</summary>
		public static DebianServer Ftp(string user, string password)
		{
			var folder = NewFolder();
			var port = FreePort();
			return new DebianServer(folder, port, "/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {port} -d {folder} -w -u {user} -P {password}");
		}

		/// <summary>openssh-server: SSH and SFTP for the user running the tests, who logs in with the key whose public half is given.</summary>
		public static DebianServer Sftp(string authorizedKey)
		{
			var folder = NewFolder();
			var port = FreePort();
			Run("/usr/bin/ssh-keygen", $"-q -t ed25519 -N \"\" -f {folder}/host_key");
			File.WriteAllText(Path.Combine(folder, "authorized_keys"), authorizedKey);
			File.WriteAllText(Path.Combine(folder, "sshd_config"), string.Join("\n",
				"ListenAddress 127.0.0.1", "Port " + port, "HostKey " + folder + "/host_key", "PidFile " + folder + "/sshd.pid",
				"AuthorizedKeysFile " + folder + "/authorized_keys", "StrictModes no", "UsePAM no", "PasswordAuthentication no",
				"KbdInteractiveAuthentication no", "Subsystem sftp internal-sftp", string.Empty));
			if (Environment.UserName == "root")
			{
				// sshd started by root needs its privilege separation folder.
				Directory.CreateDirectory("/run/sshd");
			}

			return new DebianServer(folder, port, "/usr/sbin/sshd", $"-D -e -f {folder}/sshd_config");
		}

		/// <summary>lighttpd with mod_webdav: WebDAV for one user (basic authentication).</summary>
		public static DebianServer WebDav(string user, string password)
		{
			var folder = NewFolder();
			var port = FreePort();
			Directory.CreateDirectory(Path.Combine(folder, "files"));
			File.WriteAllText(Path.Combine(folder, "users"), user + ":" + password + "\n");
			File.WriteAllText(Path.Combine(folder, "lighttpd.conf"), string.Join("\n",
				$"server.document-root = \"{folder}/files\"", "server.bind = \"127.0.0.1\"", "server.port = " + port,
				$"server.errorlog = \"{folder}/error.log\"", "server.modules = (\"mod_webdav\", \"mod_auth\", \"mod_authn_file\")",
				"webdav.activate = \"enable\"", "webdav.is-readonly = \"disable\"",
				"auth.backend = \"plain\"", $"auth.backend.plain.userfile = \"{folder}/users\"",
				"auth.require = (\"\" => (\"method\" => \"basic\", \"realm\" => \"webdav\", \"require\" => \"valid-user\"))", string.Empty));
			var server = new DebianServer(folder, port, "/usr/sbin/lighttpd", $"-D -f {folder}/lighttpd.conf");
			try
			{
				// Ready when it answers HTTP (here 401: no credentials).
				WebRequest.Create($"http://127.0.0.1:{port}/").GetResponse().Dispose();
			}
			catch (WebException)
			{
			}

			return server;
		}

		/// <summary>Makes a key pair with ssh-keygen: the private key (OpenSSH format) and the public key line.</summary>
		public static (string PrivateKey, string PublicKey) NewSshKey()
		{
			var folder = NewFolder();
			Run("/usr/bin/ssh-keygen", $"-q -t ed25519 -N \"\" -f {folder}/key");
			var key = (File.ReadAllText(folder + "/key"), File.ReadAllText(folder + "/key.pub"));
			Directory.Delete(folder, true);
			return key;
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
			Directory.Delete(Folder, true);
		}

		private static void Assert(bool condition, string message)
		{
			if (!condition)
				throw new InvalidOperationException(message);
		}

		private static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private static string NewFolder()
		{
			var folder = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		private static void Run(string fileName, string arguments)
		{
			using (var process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false }))
			{
				process.WaitForExit();
				Assert(process.ExitCode == 0, fileName + " failed");
			}
		}
	}
}
