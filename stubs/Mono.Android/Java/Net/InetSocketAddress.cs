// Stand-in for Mono.Android's Java.Net.InetSocketAddress: a host and port; the host is resolved when the address is
// made, and the address stays unresolved when that fails, as in Java.
using System;
using System.Linq;
using System.Net;

namespace Java.Net
{
	public class InetSocketAddress
	{
		public InetSocketAddress(string hostname, int port)
		{
			HostName = hostname;
			Port = port;
			try
			{
				Address = Dns.GetHostAddresses(hostname).FirstOrDefault();
			}
			catch (Exception)
			{
				Address = null;
			}
		}

		internal IPAddress Address { get; private set; }

		internal string HostName { get; private set; }

		internal int Port { get; private set; }
	}
}
