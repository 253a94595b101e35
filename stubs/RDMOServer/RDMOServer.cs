// Stand-in for the vendor cloud (RDM Online, its Online Drive and its OpenID Connect sign-in service), which cannot be
// had here: HTTP on loopback. As the sign-in service it publishes its discovery document and signing key, shows a
// sign-in form, and issues RS256-signed tokens (authorization code with PKCE, application password, refresh). As the
// cloud it answers the routes that CloudWebClient calls with a valid bearer token, keeps what the clients save (data
// source settings, entries and their versions, attachments, users, groups, logs, backups, drive files, support
// messages) and computes every answer from it. It grants no licence or subscription: no licence key is valid, the
// data source has no subscription and no user seat.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.Stubs.RDMO
{
	public sealed class RDMOServer : IDisposable
	{
		private const int LoginSucceeded = 1;
		private const int LoginInvalidDataSource = 13;

		private readonly Dictionary<string, string> accessTokens = new Dictionary<string, string>();
		private readonly List<JObject> attachments = new List<JObject>();
		private readonly Dictionary<string, List<JObject>> backups = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, JObject> codes = new Dictionary<string, JObject>();
		private readonly Dictionary<Guid, JObject> connections = new Dictionary<Guid, JObject>();
		private readonly Dictionary<string, byte[]> documents = new Dictionary<string, byte[]>();
		private readonly Dictionary<string, JObject> driveFiles = new Dictionary<string, JObject>();
		private readonly List<JObject> groups = new List<JObject>();
		private readonly List<JObject> history = new List<JObject>();
		private readonly HttpListener listener = new HttpListener();
		private readonly List<JObject> logs = new List<JObject>();
		private readonly Dictionary<string, JObject> refreshTokens = new Dictionary<string, JObject>();
		private readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);
		private readonly List<JObject> users = new List<JObject>();
		private Guid cacheID = Guid.NewGuid();
		private string settings;
		private long version;

		public RDMOServer(int port = 0)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}

			listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			BaseAddress = string.Format("http://127.0.0.1:{0}", port);
			DataSourceID = Guid.NewGuid();
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>The address of the cloud (its API is under /api/) and the authority of its sign-in service.</summary>
		public string BaseAddress { get; private set; }

		/// <summary>The one data source the account holds.</summary>
		public Guid DataSourceID { get; private set; }

		/// <summary>The error and support messages the clients sent, as JSON.</summary>
		public List<string> SentMessages { get; } = new List<string>();

		/// <summary>Adds an account user (signed in by e-mail address); the first one owns the data source.</summary>
		public Guid AddUser(string email, string password)
		{
			var id = Guid.NewGuid();
			lock (this)
			{
				bool owner = users.Count == 0;
				users.Add(new JObject
				{
					["UserSecurity"] = new JObject { ["ID"] = id, ["Name"] = email, ["IsAdministrator"] = owner, ["IsEnabled"] = true, ["CanAdd"] = true, ["CanEdit"] = true, ["CanDelete"] = true },
					["UserAccount"] = new JObject { ["ID"] = id, ["Email"] = email, ["FullName"] = email, ["IsOwner"] = owner },
					["Groups"] = new JArray(),
					["password"] = password
				});
			}

			return id;
		}

		public void Dispose()
		{
			listener.Close();
		}

		private static JObject Ok(object data = null)
		{
			var answer = new JObject { ["Result"] = (int)SaveResult.Success };
			if (data != null)
				answer["Data"] = JToken.FromObject(data);
			return answer;
		}

		private static JObject Failed(SaveResult result, string message)
		{
			return new JObject { ["Result"] = (int)result, ["ErrorMessage"] = message };
		}

		private static JToken Get(JObject source, string name)
		{
			var token = source == null ? null : source.GetValue(name, StringComparison.OrdinalIgnoreCase);
			return token == null || token.Type == JTokenType.Null ? null : token;
		}

		private static string Text(JObject source, string name)
		{
			var token = Get(source, name);
			return token == null ? null : token.Type == JTokenType.String ? (string)token : token.ToString();
		}

		private static Guid Id(JObject source, string name = "ID")
		{
			Guid id;
			return Guid.TryParse(Text(source, name), out id) ? id : Guid.Empty;
		}

		private static Dictionary<string, string> Form(string text)
		{
			var values = new Dictionary<string, string>();
			foreach (var pair in (text ?? string.Empty).TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var parts = pair.Split(new[] { '=' }, 2);
				values[Uri.UnescapeDataString(parts[0].Replace('+', ' '))] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
			}

			return values;
		}

		private static string Base64Url(byte[] data)
		{
			return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		private static string Random()
		{
			var data = new byte[32];
			using (var generator = RandomNumberGenerator.Create())
				generator.GetBytes(data);
			return Base64Url(data);
		}

		private static JObject Public(JObject item)
		{
			var copy = (JObject)item.DeepClone();
			copy.Remove("password");
			copy.Remove("Data");
			return copy;
		}

		private byte[] Version()
		{
			var data = BitConverter.GetBytes(version);
			Array.Reverse(data);
			return data;
		}

		private JObject FindUser(string email)
		{
			return users.FirstOrDefault(u => string.Equals(Text((JObject)u["UserSecurity"], "Name"), email, StringComparison.OrdinalIgnoreCase));
		}

		private JObject FindUser(Guid id)
		{
			return users.FirstOrDefault(u => Id((JObject)u["UserSecurity"]) == id);
		}

		private string Jwt(JObject claims)
		{
			var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			claims["iss"] = BaseAddress;
			claims["iat"] = now;
			claims["exp"] = now + 3600;
			claims["jti"] = Random();
			var header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"RS256\",\"typ\":\"JWT\",\"kid\":\"1\"}"));
			var payload = Base64Url(Encoding.UTF8.GetBytes(claims.ToString(Formatting.None)));
			var signature = rsa.SignData(Encoding.ASCII.GetBytes(header + "." + payload), "SHA256");
			return header + "." + payload + "." + Base64Url(signature);
		}

		/// <summary>Issues the tokens of a sign-in: an access token for the cloud, a refresh token and an ID token for the client.</summary>
		private JObject Tokens(string email, string clientID, string nonce)
		{
			var access = Jwt(new JObject { ["sub"] = email, ["unique_name"] = email, ["email"] = email, ["client_id"] = clientID, ["aud"] = "cloud" });
			var refresh = Random();
			accessTokens[access] = email;
			refreshTokens[refresh] = new JObject { ["email"] = email, ["client"] = clientID };
			var identity = new JObject { ["sub"] = email, ["username"] = email, ["aud"] = clientID };
			if (!string.IsNullOrEmpty(nonce))
				identity["nonce"] = nonce;

			return new JObject
			{
				["access_token"] = access,
				["refresh_token"] = refresh,
				["id_token"] = Jwt(identity),
				["token_type"] = "Bearer",
				["expires_in"] = 3600
			};
		}

		private static string SignInPage(Dictionary<string, string> query, string error)
		{
			var page = new StringBuilder("<html><body><form method=\"post\">");
			if (error != null)
				page.Append("<p class=\"error\">").Append(WebUtility.HtmlEncode(error)).Append("</p>");
			foreach (var pair in query.Where(p => p.Key != "username" && p.Key != "password"))
				page.AppendFormat("<input type=\"hidden\" name=\"{0}\" value=\"{1}\"/>", WebUtility.HtmlEncode(pair.Key), WebUtility.HtmlEncode(pair.Value));

			string hint;
			query.TryGetValue("login_hint", out hint);
			page.AppendFormat("<input name=\"username\" value=\"{0}\"/><input name=\"password\" type=\"password\"/>", WebUtility.HtmlEncode(hint ?? string.Empty));
			return page.Append("<input type=\"submit\" value=\"Sign in\"/></form></body></html>").ToString();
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
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}

				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		private void Handle(HttpListenerContext context)
		{
			var response = context.Response;
			try
			{
				byte[] body;
				using (var input = new MemoryStream())
				{
					context.Request.InputStream.CopyTo(input);
					body = input.ToArray();
				}

				object answer;
				lock (this)
					answer = Answer(context.Request, response, body);

				var text = answer as string;
				var bytes = answer as byte[] ?? Encoding.UTF8.GetBytes(text ?? (answer == null ? string.Empty : JsonConvert.SerializeObject(answer)));
				response.ContentType = text != null ? "text/html" : answer is byte[] ? "application/octet-stream" : "application/json";
				response.ContentLength64 = bytes.Length;
				response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception ex)
			{
				response.StatusCode = 500;
				var bytes = Encoding.UTF8.GetBytes("Unexpected exception: " + ex.Message);
				response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			finally
			{
				response.Close();
			}
		}

		private object Answer(HttpListenerRequest request, HttpListenerResponse response, byte[] body)
		{
			var path = request.Url.AbsolutePath.TrimEnd('/');
			var verb = request.HttpMethod;
			var text = Encoding.UTF8.GetString(body);

			if (path == "/.well-known/openid-configuration")
			{
				return new JObject
				{
					["issuer"] = BaseAddress,
					["authorization_endpoint"] = BaseAddress + "/connect/authorize",
					["token_endpoint"] = BaseAddress + "/connect/token",
					["jwks_uri"] = BaseAddress + "/.well-known/jwks",
					["response_types_supported"] = new JArray("code"),
					["grant_types_supported"] = new JArray("authorization_code", "password", "refresh_token"),
					["code_challenge_methods_supported"] = new JArray("S256"),
					["id_token_signing_alg_values_supported"] = new JArray("RS256")
				};
			}

			if (path == "/.well-known/jwks")
			{
				var key = rsa.ExportParameters(false);
				return new JObject { ["keys"] = new JArray(new JObject { ["kty"] = "RSA", ["use"] = "sig", ["kid"] = "1", ["alg"] = "RS256", ["n"] = Base64Url(key.Modulus), ["e"] = Base64Url(key.Exponent) }) };
			}

			if (path == "/connect/authorize")
				return Authorize(verb == "POST" ? Form(text) : Form(request.Url.Query), verb == "POST", response);

			if (path == "/connect/token")
			{
				var answer = Token(Form(text));
				if (answer == null)
				{
					response.StatusCode = 400;
					return new JObject { ["error"] = "invalid_grant" };
				}

				return answer;
			}

			if (path.StartsWith("/drive/", StringComparison.Ordinal))
				return Drive(path.Substring(7), verb, request, response, body);

			string email = null;
			var authorization = request.Headers["Authorization"] ?? string.Empty;
			if (!path.StartsWith("/api/", StringComparison.Ordinal) || !authorization.StartsWith("Bearer ", StringComparison.Ordinal) || !accessTokens.TryGetValue(authorization.Substring(7), out email))
			{
				response.StatusCode = 401;
				return null;
			}

			var json = text.TrimStart().StartsWith("{", StringComparison.Ordinal) ? JObject.Parse(text) : null;
			// The route without its identifiers (GUIDs and numbers), which are handed on apart.
			var parts = path.Substring(5).Split('/').Select(Uri.UnescapeDataString).ToArray();
			Guid id;
			int number;
			var ids = parts.Where(p => Guid.TryParse(p, out id)).Select(Guid.Parse).ToList();
			var route = verb + " " + string.Join("/", parts.Where(p => !Guid.TryParse(p, out id) && !int.TryParse(p, out number)));
			var answered = Account(route, parts, json, FindUser(email), authorization.Substring(7), request)
				?? Entries(route, parts, ids, json, email, text)
				?? Security(route, ids, json)
				?? Logs(route, parts, ids, json);
			if (answered == null)
				response.StatusCode = 404;

			return answered;
		}

		private object Authorize(Dictionary<string, string> query, bool submitted, HttpListenerResponse response)
		{
			if (!submitted)
				return SignInPage(query, null);

			string name, password, redirect, challenge, client, state, nonce;
			query.TryGetValue("username", out name);
			query.TryGetValue("password", out password);
			query.TryGetValue("redirect_uri", out redirect);
			query.TryGetValue("code_challenge", out challenge);
			query.TryGetValue("client_id", out client);
			query.TryGetValue("state", out state);
			query.TryGetValue("nonce", out nonce);
			var user = FindUser(name);
			if (user == null || (string)user["password"] != password || string.IsNullOrEmpty(redirect) || string.IsNullOrEmpty(challenge))
				return SignInPage(query, "Invalid user name or password.");

			var code = Random();
			codes[code] = new JObject { ["email"] = name, ["client"] = client, ["redirect"] = redirect, ["challenge"] = challenge, ["nonce"] = nonce };
			response.StatusCode = 302;
			response.RedirectLocation = redirect + (redirect.Contains("?") ? "&" : "?") + "code=" + Uri.EscapeDataString(code) + "&state=" + Uri.EscapeDataString(state ?? string.Empty);
			return string.Empty;
		}

		private JObject Token(Dictionary<string, string> form)
		{
			string grant, client;
			form.TryGetValue("grant_type", out grant);
			form.TryGetValue("client_id", out client);
			switch (grant)
			{
				case "authorization_code":
					JObject code;
					if (!codes.TryGetValue(form["code"], out code))
						return null;

					codes.Remove(form["code"]);
					string verifier;
					form.TryGetValue("code_verifier", out verifier);
					using (var sha = SHA256.Create())
					{
						if (verifier == null || Base64Url(sha.ComputeHash(Encoding.ASCII.GetBytes(verifier))) != (string)code["challenge"]
							|| (string)code["client"] != client || (string)code["redirect"] != form["redirect_uri"])
							return null;
					}

					return Tokens((string)code["email"], client, (string)code["nonce"]);
				case "password":
					var user = FindUser(form["username"]);
					return user == null || (string)user["password"] != form["password"] ? null : Tokens(form["username"], client, null);
				case "refresh_token":
					JObject refresh;
					if (!refreshTokens.TryGetValue(form["refresh_token"], out refresh) || (string)refresh["client"] != client)
						return null;

					refreshTokens.Remove(form["refresh_token"]);
					return Tokens((string)refresh["email"], client, null);
				default:
					return null;
			}
		}

		/// <summary>The drive files, reached by the secret address the cloud hands out (as a storage service's signed URL).</summary>
		private object Drive(string key, string verb, HttpListenerRequest request, HttpListenerResponse response, byte[] body)
		{
			var file = driveFiles.Values.FirstOrDefault(f => (string)f["key"] == key);
			if (file == null)
			{
				response.StatusCode = 404;
				return null;
			}

			if (verb == "POST" || verb == "PUT")
			{
				file["content"] = body;
				file["modified"] = new DateTime(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
				response.StatusCode = 201;
				return null;
			}

			if (Get(file, "content") == null)
			{
				response.StatusCode = 404;
				return null;
			}

			var modified = (DateTime)file["modified"];
			DateTime since;
			if (DateTime.TryParse(request.Headers["If-Modified-Since"], null, System.Globalization.DateTimeStyles.AdjustToUniversal, out since) && modified <= since)
			{
				response.StatusCode = 304;
				return null;
			}

			response.AddHeader("Last-Modified", modified.ToString("R"));
			return (byte[])file["content"];
		}

		private object Account(string route, string[] parts, JObject json, JObject user, string token, HttpListenerRequest request)
		{
			var email = Text((JObject)user["UserSecurity"], "Name");
			switch (route)
			{
				case "POST account/login":
					var dataSourceID = Id(json, "DataSourceID");
					if (dataSourceID != Guid.Empty && dataSourceID != DataSourceID)
						return Ok(new JObject { ["Result"] = LoginInvalidDataSource });

					var security = (JObject)user["UserSecurity"];
					var account = (JObject)user["UserAccount"];
					return Ok(new JObject
					{
						["Result"] = LoginSucceeded,
						["Messages"] = new JArray(),
						["UserInfo"] = new JObject
						{
							["ID"] = security["ID"], ["Name"] = security["Name"], ["FullName"] = account["FullName"], ["IsOwner"] = account["IsOwner"],
							["IsAdministrator"] = security["IsAdministrator"], ["IsEnabled"] = security["IsEnabled"], ["CustomSecurity"] = security["CustomSecurity"],
							["CanAdd"] = security["CanAdd"], ["CanEdit"] = security["CanEdit"], ["CanDelete"] = security["CanDelete"], ["HasAccessRDM"] = true
						}
					});
				case "POST account/logout":
					accessTokens.Remove(token);
					return Ok();
				case "POST account/license":
					return Failed(SaveResult.Invalid, "The licence key is not valid.");
				case "GET account/info":
					return Ok(new JObject { ["Email"] = email, ["DataSourceCount"] = 1 });
				case "GET account/licenses":
					return Ok(new JArray());
				case "POST account/licenses":
					return Failed(SaveResult.Forbidden, "The account has no licence to assign.");
				case "POST support/error":
				case "POST support/message":
					SentMessages.Add(json.ToString(Formatting.None));
					return Ok();
				case "POST user/settings":
					user["UserSecurity"]["UserSettings"] = json["settings"];
					return Ok();
				case "GET hubs":
					return Ok(new JArray());
				case "GET datasources":
					return Ok(new JArray(new JObject { ["ID"] = DataSourceID, ["Name"] = "RDM Online", ["Description"] = string.Empty, ["SubscriptionType"] = 0 }));
				case "GET datasource/info":
					return Ok(new JObject
					{
						["ID"] = DataSourceID, ["Name"] = "RDM Online", ["IsEnabled"] = true, ["AllowAttachments"] = true, ["AllowConnectionLogs"] = true, ["AllowSharing"] = true,
						["ConnectionCount"] = connections.Count, ["UserCount"] = users.Count, ["MaxUserCount"] = 0, ["MaxConnectionCount"] = 0
					});
				case "GET datasource/maximumuserreached":
					return Ok(true);
				case "POST datasource/settings":
					settings = Text(json, "Settings");
					return Ok();
				case "POST datasource/settingsandconnections":
					return Ok(new JObject { ["Settings"] = settings, ["IncludeConnections"] = false, ["ConnectionCacheID"] = cacheID, ["IntelligentCacheID"] = cacheID, ["Version"] = Version() });
				case "GET backups":
					return Ok(backups.Where(b => b.Value.Count > 0).Select(b => b.Key));
				case "GET drive/datasources":
					return Ok(driveFiles.Values.Where(f => (string)f["owner"] == email).Select(f => new JObject { ["ID"] = f["id"], ["Name"] = f["name"] }));
				case "GET drive/url":
					var name = Form(request.Url.Query)["fileName"];
					JObject file;
					if (!driveFiles.TryGetValue(email + "/" + name, out file))
						driveFiles[email + "/" + name] = file = new JObject { ["id"] = Guid.NewGuid(), ["name"] = name, ["owner"] = email, ["key"] = Random() };

					return Ok(BaseAddress + "/drive/" + (string)file["key"]);
			}

			return parts[0] == "backups" ? Backups(route.Split(' ')[0], parts, json) : null;
		}

		private object Backups(string verb, string[] parts, JObject json)
		{
			List<JObject> list;
			if (!backups.TryGetValue(Uri.UnescapeDataString(parts[1]), out list))
				backups[Uri.UnescapeDataString(parts[1])] = list = new List<JObject>();

			int id;
			var backup = parts.Length > 2 && int.TryParse(parts[2], out id) ? list.FirstOrDefault(b => (int)b["ID"] == id) : null;
			switch (verb + (parts.Length > 2 ? " item" : " list"))
			{
				case "GET list":
					return Ok(list.Select(Public));
				case "POST list":
					var info = (JObject)Get(json, "Info");
					info["ID"] = list.Count == 0 ? 1 : list.Max(b => (int)b["ID"]) + 1;
					info["Date"] = DateTime.UtcNow;
					info["Data"] = Get(json, "Data");
					list.Add(info);
					return Ok();
				case "DELETE list":
					list.Clear();
					return Ok();
			}

			if (backup == null)
				return Failed(SaveResult.NotFound, "The backup is not found.");

			switch (verb)
			{
				case "GET":
					return Ok(backup["Data"]);
				case "PUT":
					foreach (var property in json.Properties())
						backup[property.Name] = property.Value;
					return Ok();
				default:
					list.Remove(backup);
					return Ok();
			}
		}

		private object Entries(string route, string[] parts, List<Guid> ids, JObject json, string email, string text)
		{
			var connectionID = ids.FirstOrDefault();
			switch (route)
			{
				case "GET connections/cache":
					return Ok(new JObject { ["ConnectionCacheID"] = cacheID, ["IntelligentCacheID"] = cacheID, ["Version"] = Version() });
				case "GET connections/maxversion":
					return Ok(Version());
				case "POST connections/ex":
					return Ok(new JObject { ["Connections"] = new JArray(connections.Values), ["Version"] = Version() });
				case "POST connection":
					var id = Id(json);
					JObject previous;
					bool exists = connections.TryGetValue(id, out previous);
					if (exists)
						history.Add(new JObject { ["ID"] = history.Count + 1, ["ConnectionID"] = id, ["ModifyDate"] = DateTime.UtcNow, ["UserName"] = email, ["Data"] = previous["Data"] });

					connections[id] = json;
					version++;
					cacheID = Guid.NewGuid();
					return new JObject { ["Result"] = (int)SaveResult.Success, ["Exists"] = exists };
				case "DELETE connection":
					if (!connections.Remove(connectionID))
						return Failed(SaveResult.NotFound, "The entry is not found.");

					version++;
					cacheID = Guid.NewGuid();
					return Ok();
				case "GET history":
					var versions = history.Where(h => Id(h, "ConnectionID") == connectionID);
					if (parts.Length > 2)
						return Ok(versions.Where(h => (string)h["ID"] == parts[2]).Select(h => h["Data"]).FirstOrDefault());

					return Ok(versions.Select(Public));
				case "GET attachments":
					return Ok(attachments.Where(a => Id(a, "ConnectionID") == connectionID));
				case "GET attachments/document":
					return Ok(documents.ContainsKey(ids[1].ToString()) ? documents[ids[1].ToString()] : null);
				case "POST attachments/document":
					documents[ids[1].ToString()] = JsonConvert.DeserializeObject<byte[]>(text);
					return Ok();
				case "POST attachment":
					if (Id(json) == Guid.Empty)
						json["ID"] = Guid.NewGuid();

					attachments.RemoveAll(a => Id(a) == Id(json));
					attachments.Add(json);
					return Ok();
				case "POST attachment/delete":
					attachments.RemoveAll(a => Id(a) == Id(json));
					documents.Remove(Id(json).ToString());
					return Ok();
			}

			return null;
		}

		private object Security(string route, List<Guid> ids, JObject json)
		{
			var id = ids.FirstOrDefault();
			var user = FindUser(id);
			switch (route)
			{
				case "GET users":
					return Ok(users.Select(Public));
				case "GET user":
					return user == null ? Failed(SaveResult.NotFound, "The user is not found.") : Ok(Public(user));
				case "POST user":
					var security = (JObject)json["UserSecurity"];
					if (Id(security) == Guid.Empty)
						security["ID"] = Guid.NewGuid();

					var saved = FindUser(Id(security));
					if (saved == null && FindUser(Text(security, "Name")) != null)
						return Failed(SaveResult.UserLoginEmailAlreadyExists, "A user with this e-mail address already exists.");

					users.Remove(saved);
					json["password"] = saved == null ? null : saved["password"];
					users.Add(json);
					return Ok();
				case "DELETE user":
					return users.Remove(user) ? Ok() : Failed(SaveResult.NotFound, "The user is not found.");
				case "GET user/groupinfos":
					return user == null ? Failed(SaveResult.NotFound, "The user is not found.") : Ok(user["Groups"]);
				case "GET groupinfos":
				case "GET groupinfos/user":
					var names = user == null ? null : user["Groups"].Values<string>().ToList();
					return Ok(groups.Where(g => names == null || names.Contains(Id(g).ToString()) || names.Contains(Text(g, "Name"))));
				case "POST groupinfo":
					// The group comes as its XML (GroupInfoEntity.ToXml).
					var serializer = new XmlSerializer(typeof(GroupInfoEntity));
					var group = JObject.FromObject(serializer.Deserialize(new StringReader((string)json["groupInfo"])));
					if (Id(group) == Guid.Empty)
						group["ID"] = Guid.NewGuid();

					groups.RemoveAll(g => Id(g) == Id(group) || Text(g, "Name") == Text(json, "originalName"));
					groups.Add(group);
					return Ok();
				case "DELETE groupinfo":
					return groups.RemoveAll(g => Id(g) == id) > 0 ? Ok() : Failed(SaveResult.NotFound, "The group is not found.");
			}

			return null;
		}

		private object Logs(string route, string[] parts, List<Guid> ids, JObject json)
		{
			switch (route)
			{
				case "POST log":
					logs.Add(json);
					return Ok();
				case "PUT log":
					logs.RemoveAll(l => Id(l) == Id(json));
					logs.Add(json);
					return Ok();
				case "POST logs":
					return Ok(Ok(LogTable(json)));
				case "GET logs/opened":
					return Ok(logs.Where(l => Get(l, "EndDateTime") == null && Text(l, "MessageType") == ((int)ConnectionLogMessage.ConnectionOpened).ToString()));
				case "GET logs/usernames":
				case "GET logs/machinenames":
				case "GET logs/groupnames":
					var column = parts[1].Substring(0, parts[1].Length - 5);
					return Ok(logs.Select(l => Text(l, column + "Name")).Where(n => n != null).Distinct());
				case "PUT log/end":
					var log = logs.FirstOrDefault(l => Id(l) == ids.FirstOrDefault());
					if (log == null)
						return Failed(SaveResult.NotFound, "The log entry is not found.");

					log["EndDateTime"] = json["endDateTime"];
					log["Prompt"] = json["closePrompt"];
					return Ok();
			}

			return null;
		}

		/// <summary>The log entries that match the filter, as the XML of a data table with its schema.</summary>
		private string LogTable(JObject filter)
		{
			var table = new DataTable("ConnectionLog");
			foreach (var name in new[] { "ID", "ConnectionID", "ConnectionName", "ConnectionTypeName", "GroupName", "HostName", "UserName", "MachineName", "Message", "Comment", "Prompt", "MessageType" })
				table.Columns.Add(name);
			table.Columns.Add("StartDateTime", typeof(DateTime));
			table.Columns.Add("EndDateTime", typeof(DateTime));

			var connectionID = Id(filter, "ConnectionId");
			var userName = Text(filter, "UserName");
			foreach (var log in logs.Where(l => (connectionID == Guid.Empty || Id(l, "ConnectionID") == connectionID) && (string.IsNullOrEmpty(userName) || Text(l, "UserName") == userName)))
			{
				var row = table.NewRow();
				foreach (DataColumn column in table.Columns)
				{
					var value = Get(log, column.ColumnName);
					if (value != null)
						row[column] = column.DataType == typeof(DateTime) ? (object)value.ToObject<DateTime>() : Text(log, column.ColumnName);
				}

				table.Rows.Add(row);
			}

			using (var writer = new StringWriter())
			{
				table.WriteXml(writer, XmlWriteMode.WriteSchema);
				return writer.ToString();
			}
		}
	}
}
