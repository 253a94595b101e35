// Stand-in for Mono.Android's Android.Webkit.IValueCallback: receives the result of a script (no script engine
// runs on this host, so none is called back).
namespace Android.Webkit
{
	public interface IValueCallback
	{
	}
}
