// Stand-in for the Android support library's Android.Support.V4.App.FragmentActivity: an activity of the running
// application (there is no screen on this host).
using Android.Content;

namespace Android.Support.V4.App
{
	public class FragmentActivity : Context
	{
	}
}
