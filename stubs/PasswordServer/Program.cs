// Starts the password-manager stand-in by hand: `mono PasswordServer.exe PORT [SERVICE USER PASSWORD [KEY]]`.
using System;

namespace Daldevel.Stubs.Passwords
{
	internal static class Program
	{
		public static void Main(string[] args)
		{
			using (var server = new PasswordServer(args.Length > 0 ? int.Parse(args[0]) : 0))
			{
				Console.WriteLine("Password-manager stand-in listening on " + server.BaseAddress + " (Ctrl+C stops it)");
				if (args.Length > 3)
					server.AddAccount(args[1], args[2], args[3], args.Length > 4 ? args[4] : null);
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
		}
	}
}
