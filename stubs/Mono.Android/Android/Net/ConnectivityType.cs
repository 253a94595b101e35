// Stand-in for Mono.Android's Android.Net.ConnectivityType (values as on Android).
namespace Android.Net
{
	public enum ConnectivityType
	{
		Mobile = 0,
		Wifi = 1,
		MobileMms = 2,
		MobileSupl = 3,
		MobileDun = 4,
		MobileHipri = 5,
		Dummy = 8,
		Ethernet = 9
	}
}
