/*
 * Logs in to a web application by scraping its login form, keeps the resulting session cookie, and
 * then downloads XML from API paths and deserializes it into the business types. Callers set
 * BaseAddress, Username and Password, call Login, and only then call GetDevices or GetGroups.
 * GetWebRequest attaches _cookieContainer to every HTTP request, and the GetWebResponse overrides
 * fill it through SaveCookies. Download and parse failures are logged and returned inside the
 * result objects rather than thrown.
 */
#pragma warning disable 1591

namespace Daldevel.SpiceworksManagement
{
	using System;
	using System.Collections.Specialized;
	using System.IO;
	using System.Net;
	using System.Text;
	using System.Xml.Serialization;
	using Business;
	
	public class SpiceworksWebClient : global::System.Net.WebClient
	{
		String _Password;
		public String Password
		{
			get { return _Password; }
			set { _Password = value; }
		}

		/// <summary>
		/// Replaced by a new container on each Login, so cookies from an earlier session are
		/// dropped.
		/// </summary>
		CookieContainer _cookieContainer;

		String _Username;
		public String Username
		{
			get { return _Username; }
			set { _Username = value; }
		}

		public SpiceworksDevicesResult GetDevices()
		{
			var xmlData = string.Empty;

			try
			{
				// The leading "/" makes WebClient resolve this against the root of BaseAddress's
				// host, not its path.
				xmlData = this.DownloadString("/api/file.xml");

				// A reply that is not XML, such as an HTML page, goes to the result's string
				// constructor unparsed.
				if (xmlData.StartsWith("<?xml"))
				{
					{
						// Without a closing record element the reply holds no device entries, so a
						// message resource is returned instead.
						if(!xmlData.Contains("</record>"))
						{
							return new SpiceworksDevicesResult(SpiceworksManager.GetMessageResource("NoDeviceData"));
						}
						// Renames the elements, in lower- and upper-case forms, to the names that
						// SpiceworksDevices declares for its root and items.
						xmlData = xmlData.Replace("<records", "<SpiceworksDevices")
										 .Replace("<record", "<SpiceworksDevice")
										 .Replace("</records>", "</SpiceworksDevices>")
										 .Replace("</record>", "</SpiceworksDevice>")
										 .Replace("<Records", "<SpiceworksDevices")
										 .Replace("<Record", "<SpiceworksDevice")
										 .Replace("</Records>", "</SpiceworksDevices>")
										 .Replace("</Record>", "</SpiceworksDevice>");
						return new SpiceworksDevicesResult(new XmlSerializer(typeof(Business.SpiceworksDevices)).Deserialize(new StringReader(xmlData)) as Business.SpiceworksDevices);
					}
				}
				else
				{
					return new SpiceworksDevicesResult(xmlData);
				}
			}
			catch (Exception exception)
			{
				// xmlData is still empty if the download itself failed, otherwise it holds the raw
				// reply for diagnosis.
				SpiceworksManager.LogSilent(exception);
				return new SpiceworksDevicesResult(exception.Message, xmlData);
			}
		}

		public SpiceworksGroupsResult GetGroups()
		{
			var xmlData = string.Empty;

			try
			{
				xmlData = this.DownloadString("/api/groups.xml");

				if (xmlData.StartsWith("<?xml"))
				{
					return new SpiceworksGroupsResult(new XmlSerializer(typeof(Business.SpiceworksGroups)).Deserialize(new StringReader(xmlData)) as Business.SpiceworksGroups);
				}
				else
				{
					return new SpiceworksGroupsResult(xmlData);
				}
			}
			catch (Exception exception)
			{
				SpiceworksManager.LogSilent(exception);
				return new SpiceworksGroupsResult(exception.Message, xmlData);
			}
		}

		public bool Login()
		{
			if (string.IsNullOrEmpty(this.BaseAddress) || string.IsNullOrEmpty(this.Username) || string.IsNullOrEmpty(this.Password))
				return false;

			_cookieContainer = new CookieContainer();

			if (!this.BaseAddress.EndsWith("/")) this.BaseAddress = this.BaseAddress + "/";

			String html;
			var uri = new Uri(String.Format("{0}session/new", this.BaseAddress));

			try
			{
				html = Encoding.UTF8.GetString(this.DownloadData(uri));
			}
			catch (Exception) { return false; }

			// Each lookup yields an empty string when its marker is absent, and the form is still
			// posted.
			var authenticityToken = GetValueFromHtml(html, "\"csrf-token\" content=\"", "\"");
			var destination = GetValueFromHtml(html, "name=\"destination\" value=\"", "\"");

			byte[] data;
			NameValueCollection values = null;

			var parameters = new NameValueCollection
								 {
									 {"authenticity_token", authenticityToken},
									 {"destination", destination},
									 { "session_email", this.Username },
									 { "session_password", this.Password },
									 { "login", this.Username },
									 { "password", this.Password },
									 {"continue", "disable_wizard"}
								 };
			values = parameters;

			// Unlike the GET above, exceptions from this POST are not caught here.
			data = this.UploadValues(uri, "POST", values);

			var text = Encoding.UTF8.GetString(data);

			// Success is judged only by the absence of the error flash class in the lower-cased
			// reply.
			return ((!(text.ToLower().Contains("class=\"flash error\"")) ? 1 : 0) != 0);
		}

		protected override WebRequest GetWebRequest(Uri address)
		{
			var request = base.GetWebRequest(address);

			if (request is HttpWebRequest)
			{
				(request as HttpWebRequest).UserAgent = "Mozilla/5.0 (Macintosh; Intel Mac OS X 10_11_5) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/50.0.2661.102 Safari/537.36;";
				(request as HttpWebRequest).Accept = "*/*;";
				var httpWReq = (request as HttpWebRequest);
				httpWReq.Headers.Add(HttpRequestHeader.AcceptLanguage, "en-US;");
				httpWReq.Headers.Add(HttpRequestHeader.CacheControl, "max-age=0;");
				// With redirects off, a Set-Cookie on a redirect reply reaches SaveCookies, and
				// the login POST returns that reply itself.
				httpWReq.AllowAutoRedirect = false;
				httpWReq.CookieContainer = _cookieContainer;
			}

			return request;
		}

		protected override WebResponse GetWebResponse(WebRequest request, IAsyncResult result)
		{
			var response = base.GetWebResponse(request, result);
			// Both overloads save cookies, so synchronous and asynchronous calls keep the session
			// alike.
			SaveCookies(response, request as HttpWebRequest);
			return response;
		}

		protected override WebResponse GetWebResponse(WebRequest request)
		{
			var response = base.GetWebResponse(request);
			SaveCookies(response, request as HttpWebRequest);
			return response;
		}

		/// <summary>
		/// Returns the text between the first beginToken and the next endToken, e.g. content="abc"
		/// with tokens content=" and " gives "abc".
		/// </summary>
		private String GetValueFromHtml(String html, String beginToken, String endToken)
		{
			var indexValue = html.IndexOf(beginToken);

			if (indexValue < 0)
				return string.Empty;

			var substring = html.Substring(indexValue + beginToken.Length);

			var lastIndexValue = substring.IndexOf(endToken);

			return substring.Substring(0, lastIndexValue);
		}

		private void SaveCookies(WebResponse webResponse, HttpWebRequest webRequest)
		{
			var response = webResponse as HttpWebResponse;

			if (response == null)
				return;

			for (var i = 0; i < response.Headers.Count; i++)
			{
				var cookies = response.Headers.GetKey(i) != "Set-Cookie";

				if (cookies)
					continue;

				var cookie = response.Headers.Get(i);

				var id = this.GetValueFromHtml(cookie, "_sw3_session=", ";");

				if (string.IsNullOrEmpty(id))
					continue;

				// Only the _sw3_session value is kept, scoped to "/" and to the host without its
				// port, e.g. "host:9675" gives "host".
				_cookieContainer.Add(new Cookie("_sw3_session", id, "/", webRequest.Host.Split(new char[1] { ':' })[0]));
			}
		}
	}
}
