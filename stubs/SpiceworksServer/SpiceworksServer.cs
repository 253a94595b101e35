// Stand-in for a Spiceworks server (none can be had here): HTTP on loopback, answering the requests that
// SpiceworksWebClient makes. It holds one account, and the devices and groups that are added to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace Daldevel.Stubs.Spiceworks
{
	public sealed class SpiceworksServer : IDisposable
	{
		private const string SessionCookie = "_sw3_session";

		private readonly List<string[]> devices = new List<string[]>();
		private readonly List<string> groups = new List<string>();
		private readonly HttpListener listener = new HttpListener();
		private readonly string password;
		private readonly HashSet<string> sessions = new HashSet<string>();
		private readonly HashSet<string> tokens = new HashSet<string>();
		private readonly string username;

		public SpiceworksServer(string username, string password)
		{
			this.username = username;
			this.password = password;

			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			BaseAddress = string.Format("http://127.0.0.1:{0}/", port);
			listener.Prefixes.Add(BaseAddress);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public string BaseAddress { get; private set; }

		public void AddDevice(string name, string userTag, string autoTag)
		{
			lock (devices)
				devices.Add(new[] { name, userTag, autoTag });
		}

		public void AddGroup(string name)
		{
			lock (groups)
				groups.Add(name);
		}

		public void Dispose()
		{
			listener.Close();
		}

		private string Answer(HttpListenerRequest request, HttpListenerResponse response)
		{
			var path = request.Url.AbsolutePath;

			if (path == "/session/new" && request.HttpMethod == "GET")
			{
				var token = Guid.NewGuid().ToString("N");
				lock (tokens)
					tokens.Add(token);
				return "<html><head><meta name=\"csrf-token\" content=\"" + token + "\" /></head><body><form method=\"post\">"
					+ "<input type=\"hidden\" name=\"destination\" value=\"/dashboard\" /></form></body></html>";
			}

			if (path == "/session/new" && request.HttpMethod == "POST")
			{
				string body;
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				var form = HttpUtility.ParseQueryString(body);

				bool knownToken;
				lock (tokens)
					knownToken = tokens.Remove(form["authenticity_token"] ?? string.Empty);

				if (!knownToken || form["login"] != username || form["password"] != password)
					return "<html><body><div class=\"flash error\">Invalid email or password.</div></body></html>";

				var session = Guid.NewGuid().ToString("N");
				lock (sessions)
					sessions.Add(session);
				response.AddHeader("Set-Cookie", SessionCookie + "=" + session + "; path=/");
				return "<html><body>Welcome " + HttpUtility.HtmlEncode(username) + "</body></html>";
			}

			var cookie = request.Cookies[SessionCookie];
			bool signedIn;
			lock (sessions)
				signedIn = cookie != null && sessions.Contains(cookie.Value);

			if (!signedIn)
			{
				response.StatusCode = 302;
				response.RedirectLocation = BaseAddress + "session/new";
				return "<html><body>You are being <a href=\"/session/new\">redirected</a>.</body></html>";
			}

			if (path == "/api/file.xml")
			{
				lock (devices)
					return ToXml(new XElement("records", new XAttribute("type", "array"), devices.Select(d => new XElement("record",
						new XElement("name", d[0]), new XElement("user_tag", d[1]), new XElement("auto_tag", d[2])))));
			}

			if (path == "/api/groups.xml")
			{
				lock (groups)
					return ToXml(new XElement("groups", new XAttribute("type", "array"), groups.Select(g => new XElement("group", new XElement("name", g)))));
			}

			response.StatusCode = 404;
			return "Not found";
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}

				var data = Encoding.UTF8.GetBytes(Answer(context.Request, context.Response));
				context.Response.ContentType = context.Request.Url.AbsolutePath.EndsWith(".xml") ? "application/xml" : "text/html";
				context.Response.OutputStream.Write(data, 0, data.Length);
				context.Response.Close();
			}
		}

		private static string ToXml(XElement root)
		{
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + root.ToString(SaveOptions.DisableFormatting);
		}
	}
}
