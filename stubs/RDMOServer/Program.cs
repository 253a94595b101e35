// Starts the vendor cloud stand-in by hand: `mono RDMOServer.exe PORT [USER PASSWORD]`; point the sign-in authority and
// the cloud address at http://127.0.0.1:PORT.
using System;

namespace Daldevel.Stubs.RDMO
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 0;

			using (var server = new RDMOServer(port))
			{
				Console.WriteLine("RDM Online stand-in listening on " + server.BaseAddress + " (Ctrl+C stops it)");
				if (args.Length > 2)
					Console.WriteLine("user " + args[1] + ": " + server.AddUser(args[1], args[2]));
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
		}
	}
}
