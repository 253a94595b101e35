// Stand-in for Mono.Android's Android.Net.NetworkInfo: the state of one network of the machine.
namespace Android.Net
{
	public class NetworkInfo
	{
		internal NetworkInfo(ConnectivityType type, bool isConnected)
		{
			Type = type;
			IsConnected = isConnected;
		}

		public bool IsConnected { get; private set; }

		public ConnectivityType Type { get; private set; }
	}
}
