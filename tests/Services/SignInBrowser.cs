using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Daldevel.Cloud.ApiWrapper;
using Daldevel.IdentityModel;
using Daldevel.RemoteDesktopManager.Host;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// The host's sign-in window, played by a user who types the given e-mail address and password into the sign-in
	/// page: the page is fetched and its form posted, and the redirect it answers is told as a navigation.
	/// </summary>
	public class SignInBrowser : IDaldevelAuthenticationBrowser, IAuthenticationDialog
	{
		private bool closed;
		private string url;

		public SignInBrowser(string email, string password)
		{
			Email = email;
			Password = password;
		}

		public event Action<IDaldevelAuthenticationBrowser, Uri> OnNavigating;

		public string Email { get; set; }

		public string Password { get; set; }

		/// <summary>How many times the window was shown.</summary>
		public int Shown { get; private set; }

		public string UserName { set { } }

		/// <summary>Answers the host's prompts: this window for the sign-in, the default for the others.</summary>
		public object Answer(MethodInfo method, object[] args)
		{
			return method.Name == "GetLucidAuthenticationWindow" ? this : HostPrompt.DefaultAnswer(method, args);
		}

		public void Close()
		{
			closed = true;
		}

		public void Open(string url)
		{
			this.url = url;
			closed = false;
		}

		public BrowserDialog ShowDialog()
		{
			Shown++;
			string page;
			using (var client = new WebClient())
				page = client.DownloadString(url);

			var fields = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]*)\" value=\"([^\"]*)\"/>").Cast<Match>()
				.Select(m => Uri.EscapeDataString(WebUtility.HtmlDecode(m.Groups[1].Value)) + "=" + Uri.EscapeDataString(WebUtility.HtmlDecode(m.Groups[2].Value)))
				.Concat(new[] { "username=" + Uri.EscapeDataString(Email), "password=" + Uri.EscapeDataString(Password) });
			var form = Encoding.UTF8.GetBytes(string.Join("&", fields));

			var request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";
			request.AllowAutoRedirect = false;
			request.ContentType = "application/x-www-form-urlencoded";
			using (Stream stream = request.GetRequestStream())
				stream.Write(form, 0, form.Length);

			using (var response = (HttpWebResponse)request.GetResponse())
			{
				if (response.StatusCode == HttpStatusCode.Redirect)
					OnNavigating?.Invoke(this, new Uri(response.Headers[HttpResponseHeader.Location]));
			}

			return closed ? BrowserDialog.Ok : BrowserDialog.Cancel;
		}
	}
}
