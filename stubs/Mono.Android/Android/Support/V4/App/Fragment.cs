// Stand-in for the Android support library's Android.Support.V4.App.Fragment: a part of an activity's screen.
namespace Android.Support.V4.App
{
	public class Fragment
	{
	}
}
