// Stand-in for Mono.Android's Android.App.Result: the outcome of an activity or dialog (Ok is the affirmative one).
namespace Android.App
{
	public enum Result
	{
		Ok = -1,
		Canceled = 0,
		FirstUser = 1
	}
}
