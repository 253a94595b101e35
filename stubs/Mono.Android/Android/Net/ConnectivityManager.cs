// Stand-in for Mono.Android's Android.Net.ConnectivityManager: answers from the machine's own network interfaces
// (System.Net.NetworkInformation). The active network is the first interface that is up, not loopback, preferring
// one with a default gateway; wireless is Wifi, PPP/WWAN is Mobile, any other kind is Ethernet.
using System.Linq;
using System.Net.NetworkInformation;

namespace Android.Net
{
	public class ConnectivityManager : Java.Lang.Object
	{
		internal ConnectivityManager()
		{
		}

		public NetworkInfo ActiveNetworkInfo
		{
			get
			{
				var up = NetworkInterface.GetAllNetworkInterfaces()
					.Where(ni => ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
					.ToList();
				var active = up.FirstOrDefault(HasGateway) ?? up.FirstOrDefault();
				return active == null ? null : new NetworkInfo(TypeOf(active.NetworkInterfaceType), true);
			}
		}

		private static bool HasGateway(NetworkInterface networkInterface)
		{
			try
			{
				return networkInterface.GetIPProperties().GatewayAddresses.Count > 0;
			}
			catch (NetworkInformationException)
			{
				return false;
			}
		}

		private static ConnectivityType TypeOf(NetworkInterfaceType type)
		{
			switch (type)
			{
				case NetworkInterfaceType.Wireless80211:
					return ConnectivityType.Wifi;
				case NetworkInterfaceType.Ppp:
				case NetworkInterfaceType.Wwanpp:
				case NetworkInterfaceType.Wwanpp2:
					return ConnectivityType.Mobile;
				default:
					return ConnectivityType.Ethernet;
			}
		}
	}
}
