// Stand-in for Mono.Android's Android.Net.Wifi.WifiInfo.
namespace Android.Net.Wifi
{
	public class WifiInfo
	{
		internal WifiInfo(int linkSpeed)
		{
			LinkSpeed = linkSpeed;
		}

		// In Mbps; -1 when unknown (no wireless link), as on Android.
		public int LinkSpeed { get; private set; }
	}
}
