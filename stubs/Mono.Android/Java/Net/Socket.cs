// Stand-in for Mono.Android's Java.Net.Socket: a TCP client socket of this machine.
using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Java.Net
{
	public class Socket : IDisposable
	{
		private TcpClient client;

		public Task ConnectAsync(InetSocketAddress remoteAddr, int timeout)
		{
			return Task.Run(() => Connect(remoteAddr, timeout));
		}

		public void Dispose()
		{
			if (client != null)
				client.Close();
			client = null;
		}

		// A timeout of zero waits for as long as the connection takes, as in Java.
		private void Connect(InetSocketAddress remoteAddr, int timeout)
		{
			if (remoteAddr.Address == null)
				throw new SocketException("Unresolved address: " + remoteAddr.HostName);

			client = new TcpClient(remoteAddr.Address.AddressFamily);
			var connecting = client.ConnectAsync(remoteAddr.Address, remoteAddr.Port);
			try
			{
				if (!connecting.Wait(timeout > 0 ? timeout : -1))
					throw new SocketException("connect timed out");
			}
			catch (AggregateException e)
			{
				throw new SocketException(e.InnerException.Message, e.InnerException);
			}
		}
	}
}
