// Stand-in for Mono.Android's Android.Net.Wifi.WifiManager: the link of the machine's first wireless interface
// that is up (System.Net.NetworkInformation).
using System.Linq;
using System.Net.NetworkInformation;

namespace Android.Net.Wifi
{
	public class WifiManager : Java.Lang.Object
	{
		internal WifiManager()
		{
		}

		public WifiInfo ConnectionInfo
		{
			get
			{
				var wireless = NetworkInterface.GetAllNetworkInterfaces()
					.FirstOrDefault(ni => ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211);
				long speed = -1;
				try
				{
					if (wireless != null && wireless.Speed > 0)
						speed = wireless.Speed / 1000000;
				}
				catch (NetworkInformationException)
				{
				}

				return new WifiInfo((int)speed);
			}
		}
	}
}
