using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MySql.Data.MySqlClient;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// A private MariaDB for the tests (Debian's mariadb-server): a data folder made by mariadb-install-db in a
	/// temporary folder, mariadbd on its own socket and a free loopback port, stopped by its process id. It holds an
	/// empty database owned by <see cref="Owner"/>.
	/// </summary>
	internal sealed class MariaDbServer : IDisposable
	{
		public const string Database = "rdm";
		public const string Owner = "rdmowner";
		public const string OwnerPassword = "Owner-Pa55";

		private readonly string _folder = Path.Combine(Path.GetTempPath(), "mariadb-" + Guid.NewGuid().ToString("N"));
		private readonly Process _process;

		public MariaDbServer()
		{
			Directory.CreateDirectory(_folder);
			string dataFolder = Path.Combine(_folder, "data");
			Run("mariadb-install-db", "--no-defaults --auth-root-authentication-method=normal --skip-test-db --datadir=" + dataFolder);

			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();

			_process = Process.Start(new ProcessStartInfo(File.Exists("/usr/sbin/mariadbd") ? "/usr/sbin/mariadbd" : "mariadbd",
				string.Format("--no-defaults --datadir={0} --socket={1}/sock --pid-file={1}/pid --log-error={1}/error.log --port={2} --bind-address=127.0.0.1 --skip-name-resolve --user={3}",
					dataFolder, _folder, Port, Environment.UserName)) { UseShellExecute = false });

			for (int i = 0; ; i++)
			{
				try
				{
					Execute("root", null, "DELETE FROM mysql.global_priv WHERE User = ''; FLUSH PRIVILEGES;"
						+ string.Format("CREATE DATABASE {0}; CREATE USER {1} IDENTIFIED BY '{2}'; GRANT ALL PRIVILEGES ON *.* TO {1} WITH GRANT OPTION;", Database, Owner, OwnerPassword));
					break;
				}
				catch (MySqlException) when (i < 100 && !_process.HasExited)
				{
					Thread.Sleep(200);
				}
			}
		}

		public int Port { get; }

		/// <summary>
		/// Runs SQL as the given user, in the database when it is the owner.
		/// </summary>
		public int Execute(string user, string password, string sql)
		{
			string connectionString = string.Format("Server=127.0.0.1;Port={0};User Id={1};Password={2};SslMode=None;Pooling=false{3}",
				Port, user, password, user == Owner ? ";Database=" + Database : string.Empty);
			using (var connection = new MySqlConnection(connectionString))
			{
				connection.Open();
				using (var command = new MySqlCommand(sql, connection))
				{
					return Convert.ToInt32(command.ExecuteScalar());
				}
			}
		}

		public void Dispose()
		{
			_process.Kill();
			_process.WaitForExit();
			Directory.Delete(_folder, true);
		}

		private static void Run(string program, string arguments)
		{
			using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
			{
				string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
				{
					throw new InvalidOperationException(program + ": " + output);
				}
			}
		}
	}
}
