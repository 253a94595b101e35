// Starts the RDMS stand-in by hand: `mono RDMSServer.exe PORT`, then point RDMSWebClient at http://127.0.0.1:PORT/api/.
using System;

namespace Daldevel.Stubs.RDMS
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 0;

			using (var server = new RDMSServer(port))
			{
				Console.WriteLine("RDMS stand-in listening on " + server.BaseAddress + " (Ctrl+C stops it)");
				if (args.Length > 2)
					Console.WriteLine("user " + args[1] + ": " + server.AddUser(args[1], args[2], null));
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
		}
	}
}
