// Stand-in for Mono.Android's Java.Net.HttpURLConnection: a GET request made with .NET's HttpWebRequest. Connect()
// sends it and reads the status; an HTTP error status is a response like any other.
using System;
using System.Net;

namespace Java.Net
{
	public class HttpURLConnection : URLConnection
	{
		private readonly HttpWebRequest request;
		private HttpStatus? responseCode;

		internal HttpURLConnection(Uri url)
		{
			request = (HttpWebRequest)WebRequest.Create(url);
		}

		// In milliseconds; zero waits without a limit, as in Java.
		public int ConnectTimeout { get; set; }

		public HttpStatus ResponseCode
		{
			get
			{
				Connect();
				return responseCode.Value;
			}
		}

		public void Connect()
		{
			if (responseCode != null)
				return;

			request.Timeout = ConnectTimeout > 0 ? ConnectTimeout : System.Threading.Timeout.Infinite;
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e) when (e.Response is HttpWebResponse)
			{
				response = (HttpWebResponse)e.Response;
			}

			using (response)
				responseCode = (HttpStatus)(int)response.StatusCode;
		}

		public void SetRequestProperty(string key, string value)
		{
			switch (key.ToLowerInvariant())
			{
				case "connection":
					request.KeepAlive = !string.Equals(value, "close", StringComparison.OrdinalIgnoreCase);
					break;
				case "accept":
					request.Accept = value;
					break;
				case "content-type":
					request.ContentType = value;
					break;
				case "user-agent":
					request.UserAgent = value;
					break;
				default:
					request.Headers[key] = value;
					break;
			}
		}
	}
}
