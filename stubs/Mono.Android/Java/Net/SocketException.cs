// Stand-in for Mono.Android's Java.Net.SocketException.
using System;

namespace Java.Net
{
	public class SocketException : Exception
	{
		public SocketException(string message)
			: base(message)
		{
		}

		public SocketException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
