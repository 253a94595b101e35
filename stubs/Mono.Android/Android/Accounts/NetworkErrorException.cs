// Stand-in for Mono.Android's Android.Accounts.NetworkErrorException.
using System;

namespace Android.Accounts
{
	public class NetworkErrorException : Exception
	{
		public NetworkErrorException(string message)
			: base(message)
		{
		}
	}
}
