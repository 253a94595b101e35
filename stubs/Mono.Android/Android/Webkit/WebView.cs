// Stand-in for Mono.Android's Android.Webkit.WebView. No browser engine runs on this host: loading a URL fetches
// the page over HTTP in the background (its cookies go to CookieManager), nothing is rendered and no script runs.
using System;
using System.Net;
using System.Threading.Tasks;
using Android.Content;

namespace Android.Webkit
{
	public class WebView
	{
		private WebViewClient client;

		public WebView(Context context)
		{
		}

		public void EvaluateJavascript(string script, IValueCallback resultCallback)
		{
		}

		public void LoadUrl(string url)
		{
			Task.Run(() =>
			{
				try
				{
					var request = (HttpWebRequest)WebRequest.Create(url);
					request.CookieContainer = CookieManager.Instance.Cookies;
					using (request.GetResponse())
					{
					}
				}
				catch (Exception)
				{
					// A page that fails to load shows an error page in a web view; the caller is not told.
				}
			});
		}

		public void SetWebViewClient(WebViewClient client)
		{
			this.client = client;
		}
	}
}
