// Stand-in for Mono.Android's Android.Webkit.CookieManager: the cookies that this host's web views received.
using System;
using System.Net;

namespace Android.Webkit
{
	public sealed class CookieManager
	{
		private CookieManager()
		{
		}

		public static CookieManager Instance { get; } = new CookieManager();

		internal CookieContainer Cookies { get; } = new CookieContainer();

		public string GetCookie(string url)
		{
			var header = Cookies.GetCookieHeader(new Uri(url));
			return string.IsNullOrEmpty(header) ? null : header;
		}
	}
}
