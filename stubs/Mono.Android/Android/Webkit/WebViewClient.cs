// Stand-in for Mono.Android's Android.Webkit.WebViewClient: the default handling of a web view's pages.
namespace Android.Webkit
{
	public class WebViewClient
	{
	}
}
