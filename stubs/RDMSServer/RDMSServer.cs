// Stand-in for the product's server (RDMS), which cannot be had here: HTTP on loopback, answering the routes that
// RDMSWebClient calls. It performs the login handshake (RSA public key, RSA-wrapped session key, AES session
// encryption, e-mail two-factor codes), keeps what the client saves (entries, attachments, logs, users, roles,
// repositories, backup jobs, PAM checkouts, entry states, to-dos, handbook pages) and computes every answer from it.
// With Settings naming a mail server, it sends the two-factor codes there through the project's RDMSService (e-mail,
// or e-mail to an SMS gateway address); with a Twilio account set, the SMS codes go through RDMSService to Twilio's
// Messages resource at SmsManager.TwilioApiUrl (TwilioServer stands in for it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Server.EntryNextAction;
using Daldevel.Server.Managers.Pam.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.Stubs.RDMS
{
	public sealed class RDMSServer : IDisposable
	{
		private readonly List<JObject> attachments = new List<JObject>();
		private readonly List<JObject> backupLogs = new List<JObject>();
		private readonly List<JObject> checkouts = new List<JObject>();
		private readonly List<JObject> connections = new List<JObject>();
		private readonly Dictionary<Guid, byte[]> documents = new Dictionary<Guid, byte[]>();
		private readonly List<JObject> handbookPages = new List<JObject>();
		private readonly HttpListener listener = new HttpListener();
		private readonly List<JObject> logs = new List<JObject>();
		private readonly Dictionary<Guid, JObject> pamCredentials = new Dictionary<Guid, JObject>();
		private readonly Dictionary<string, string> pendingCodes = new Dictionary<string, string>();
		private readonly List<JObject> repositories = new List<JObject>();
		private readonly List<JObject> roles = new List<JObject>();
		private readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);
		private readonly Dictionary<Guid, JObject> sessions = new Dictionary<Guid, JObject>();
		private readonly Dictionary<Guid, byte[]> sessionKeys = new Dictionary<Guid, byte[]>();
		private readonly List<JObject> states = new List<JObject>();
		private readonly List<JObject> todos = new List<JObject>();
		private readonly List<JObject> users = new List<JObject>();
		private JObject backupJob;
		private long version;

		public RDMSServer(int port = 0)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}

			listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			BaseAddress = string.Format("http://127.0.0.1:{0}/api/", port);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public string BaseAddress { get; private set; }

		/// <summary>E-mails the server sent (two-factor codes), as "address: text".</summary>
		public List<string> SentEmails { get; } = new List<string>();

		/// <summary>The server's mail settings: with e-mail enabled, the two-factor codes are sent to that mail server.</summary>
		public DPSServerInstanceBase Settings { get; set; }

		/// <summary>The server's Twilio account: when set, the two-factor codes of users with a phone are sent by SMS through Twilio.</summary>
		public string TwilioAccountSid { get; set; }

		public string TwilioAuthToken { get; set; }

		/// <summary>The phone number that Twilio sends the SMS from.</summary>
		public string TwilioFrom { get; set; }

		public Guid AddPamCredential(string label, string password)
		{
			var id = Guid.NewGuid();
			lock (this)
				pamCredentials[id] = new JObject { ["id"] = id, ["label"] = label, ["password"] = password };
			return id;
		}

		/// <summary>
		/// Adds a user; with an e-mail address, its logins need a code sent there (two-factor by e-mail); with an SMS
		/// address (a phone number for Twilio, or one at an e-mail-to-SMS gateway), a code sent by SMS.
		/// </summary>
		public Guid AddUser(string name, string password, string twoFactorEmail, string twoFactorSms = null)
		{
			var id = Guid.NewGuid();
			lock (this)
			{
				var user = NewUser(id, name, password, twoFactorEmail);
				user["twoFactorPhone"] = twoFactorSms;
				users.Add(user);
			}
			return id;
		}

		/// <summary>The user must change the password at the next login.</summary>
		public void ExpirePassword(string name)
		{
			lock (this)
				users.First(u => (string)u["userSecurity"]["name"] == name)["changePasswordID"] = Guid.NewGuid();
		}

		public void Dispose()
		{
			listener.Close();
		}

		private static JObject NewUser(Guid id, string name, string password, string email)
		{
			return new JObject
			{
				["userSecurity"] = new JObject { ["id"] = id, ["name"] = name },
				["userAccount"] = new JObject { ["id"] = id, ["email"] = email },
				["password"] = password,
				["twoFactorEmail"] = email
			};
		}

		private static JObject Public(JObject user)
		{
			var copy = new JObject { ["userSecurity"] = user["userSecurity"], ["userAccount"] = user["userAccount"] };
			return copy;
		}

		private static JObject Ok(object data = null)
		{
			var answer = new JObject { ["result"] = (int)SaveResult.Success };
			if (data != null)
				answer["data"] = JToken.FromObject(data);
			return answer;
		}

		private static JObject Failed(SaveResult result, string message)
		{
			return new JObject { ["result"] = (int)result, ["errorMessage"] = message };
		}

		private static string Text(JObject source, string name)
		{
			var token = source?.GetValue(name, StringComparison.OrdinalIgnoreCase);
			return token == null || token.Type == JTokenType.Null ? null : token.Type == JTokenType.String ? (string)token : token.ToString();
		}

		private static Guid Id(JObject source, string name = "id")
		{
			Guid id;
			return Guid.TryParse(Text(source, name), out id) ? id : Guid.Empty;
		}

		private static byte[] Hex(string hex)
		{
			var data = new byte[hex.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
			return data;
		}

		private static string Hex(byte[] data)
		{
			return string.Concat(data.Select(b => b.ToString("X2")));
		}

		private static byte[] Decrypt(byte[] cipher, byte[] key)
		{
			using (var aes = Aes.Create())
			using (var decryptor = aes.CreateDecryptor(key, cipher.Take(16).ToArray()))
				return decryptor.TransformFinalBlock(cipher, 16, cipher.Length - 16);
		}

		private static byte[] Encrypt(byte[] plain, byte[] key)
		{
			using (var aes = Aes.Create())
			{
				aes.Key = key;
				aes.GenerateIV();
				using (var encryptor = aes.CreateEncryptor())
					return aes.IV.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray();
			}
		}

		private static string DecryptText(string hex, byte[] key)
		{
			return hex == null ? null : Encoding.UTF8.GetString(Decrypt(Hex(hex), key));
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
				int status;
				lock (this)
					status = Answer(context.Request, body, out answer);

				response.StatusCode = status;
				var bytes = answer as byte[] ?? Encoding.UTF8.GetBytes(answer == null ? string.Empty : JsonConvert.SerializeObject(answer));
				response.ContentType = answer is byte[] ? "application/octet-stream" : "application/json";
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

		private int Answer(HttpListenerRequest request, byte[] body, out object answer)
		{
			var path = request.Url.AbsolutePath.TrimEnd('/');
			if (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))
				path = path.Substring(4);
			var verb = request.HttpMethod;
			var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			var text = Encoding.UTF8.GetString(body);
			// A raw body (an encrypted document, random bytes) is not JSON, even when its first byte happens to be '{'.
			JObject json = null;
			try
			{
				json = text.TrimStart().StartsWith("{") ? JObject.Parse(text) : null;
			}
			catch (JsonReaderException)
			{
			}
			answer = null;

			var accepted = (request.Headers["Accept"] ?? "*/*").Split(',').Select(a => a.Split(';')[0].Trim());
			if (!accepted.Any(a => a == "*/*" || a == "application/*" || a == "application/json"))
				return 406;

			if (path == "/server-information")
			{
				var parameters = rsa.ExportParameters(false);
				answer = Ok(new JObject
				{
					["publicKey"] = new JObject { ["modulus"] = Hex(parameters.Modulus), ["exponent"] = Hex(parameters.Exponent) },
					["pamEnabled"] = true,
					["backupEnabled"] = true,
					["supportsServerDiagnostics"] = true,
					["twoFactorUsageType"] = (int)(users.Any(u => Text(u, "twoFactorEmail") != null || Text(u, "twoFactorPhone") != null) ? TwoFactorUsageType.Required : TwoFactorUsageType.NotUsed)
				});
				return 200;
			}

			if (path == "/security/forcepublicipvalidation")
			{
				answer = Ok(false);
				return 200;
			}

			if (path == "/login" || path == "/login/partial")
			{
				answer = Ok(Login(json));
				return 200;
			}

			Guid token;
			if (!Guid.TryParse(request.Headers["tokenId"], out token) || !sessions.ContainsKey(token))
				return 401;

			var user = sessions[token];
			var key = sessionKeys[token];

			switch (verb + " " + (parts.Length > 0 ? parts[0] : string.Empty))
			{
				case "GET logout":
					sessions.Remove(token);
					answer = Ok();
					return 200;
				case "GET validate_token":
					answer = Ok(true);
					return 200;
				case "GET account":
					answer = Ok(Public(user)["userAccount"]);
					return 200;
				case "PUT password":
				case "POST password":
					answer = ChangePassword(user, json, key);
					return 200;
				case "GET pam":
				case "POST pam":
				case "PUT pam":
					return Pam(verb, parts, request.QueryString["credentialID"], json, user, key, out answer);
				case "POST attachment":
				case "GET attachment":
				case "DELETE attachment":
					return Attachment(verb, parts, json, body, key, out answer);
				case "POST todo":
					return Todo(parts, json, out answer);
				case "GET handbook":
				case "POST handbook":
				case "PUT handbook":
				case "DELETE handbook":
					return Handbook(verb, parts, json, user, out answer);
			}

			switch (verb + " " + path)
			{
				case "POST /security/currentuser":
					answer = Ok(Public(user));
					return 200;
				case "GET /security/users":
					answer = Ok(users.Select(Public).ToArray());
					return 200;
				case "PUT /security/user/add":
					var account = (JObject)json["userAccount"];
					var added = NewUser(Guid.NewGuid(), Text((JObject)json["userSecurity"], "name"), DecryptText(Text(account, "password"), key), Text(account, "email"));
					users.Add(added);
					answer = Ok();
					return 200;
				case "GET /security/roles":
					answer = Ok(roles.ToArray());
					return 200;
				case "PUT /security/roles":
					foreach (JObject role in (JArray)json["roles"])
					{
						roles.RemoveAll(r => JToken.DeepEquals(r["userSecurity"]?["name"], role["userSecurity"]?["name"]));
						roles.Add(role);
					}
					answer = Ok();
					return 200;
				case "GET /security/repositories":
					answer = Ok(repositories.ToArray());
					return 200;
				case "PUT /security/repositories":
					repositories.RemoveAll(r => Id(r) == Id(json));
					repositories.Add(json);
					answer = Ok();
					return 200;
				case "POST /data-source-settings/entity":
					answer = Ok(DataSourceSettings(json));
					return 200;
				case "GET /custom-user-password-policy":
					answer = Ok(new JObject());
					return 200;
				case "POST /cache/invalidate-element":
					answer = Ok();
					return 200;
				case "GET /connection/versions":
					answer = Ok(connections.Select(c => BitConverter.GetBytes((long)c["rowVersion"])).ToArray());
					return 200;
				case "GET /connection/states":
					answer = Ok(states.ToArray());
					return 200;
				case "POST /connection/checkout":
					var checkedOut = FindState(Id(json, "connectionID"), ConnectionStateType.CheckedOut);
					if (checkedOut != null && Id(checkedOut, "userID") != Id((JObject)user["userSecurity"]))
					{
						answer = Failed(SaveResult.AccessDenied, "The entry is checked out by " + checkedOut["creationUsername"] + ".");
						return 200;
					}
					states.Remove(checkedOut);
					states.Add(NewState(Id(json, "connectionID"), ConnectionStateType.CheckedOut, user, Text(json, "comment"), json["expirationDate"]));
					answer = Ok();
					return 200;
				case "PUT /connection/save":
					SaveConnection(json);
					answer = Ok();
					return 200;
				case "PUT /connection/connections/save":
					foreach (JObject connection in JArray.Parse(text))
						SaveConnection(connection);
					answer = Ok();
					return 200;
				case "POST /connection/multivault":
					var wanted = ((JArray)json["repositoryIDs"] ?? new JArray()).Select(r => (Guid)r).ToList();
					answer = Ok(connections.Where(c => wanted.Contains(Id(c, "repositoryID"))).ToArray());
					return 200;
				case "POST /logentry/add":
					logs.Add(json);
					answer = Ok();
					return 200;
				case "PUT /log-entry":
					logs.RemoveAll(l => Id(l) == Id(json));
					logs.Add(json);
					answer = Ok();
					return 200;
				case "POST /logentry/update":
					var ended = logs.FirstOrDefault(l => Id(l) == Id(json));
					if (ended == null)
					{
						answer = Failed(SaveResult.NotFound, "The log entry does not exist.");
						return 200;
					}
					foreach (var name in new[] { "endDateTime", "closePrompt", "closeMode" })
						ended[name] = json.GetValue(name, StringComparison.OrdinalIgnoreCase) ?? JValue.CreateNull();
					answer = Ok();
					return 200;
				case "POST /log-entries":
					answer = Ok(logs.Where(l => Matches(l, json)).ToArray());
					return 200;
				case "GET /connection/machinenames":
					answer = Ok(logs.Select(l => Text(l, "machineName")).Where(n => n != null).Distinct().ToArray());
					return 200;
				case "GET /connection/openedconnections":
					answer = Ok(logs.Where(l => (int?)l["messageType"] == (int)ConnectionLogMessage.Opened && Text(l, "endDateTime") == null).ToArray());
					return 200;
				case "GET /loggedusernames":
					answer = Ok(logs.Select(l => Text(l, "username")).Where(n => n != null).Distinct().ToArray());
					return 200;
				case "PUT /backup/savebackupjob":
					backupJob = json;
					answer = Ok();
					return 200;
				case "GET /backup/getbackupjob":
					answer = Ok(backupJob);
					return 200;
				case "PUT /backup/backupnow":
					if (backupJob == null)
					{
						answer = Failed(SaveResult.NotFound, "No backup job is configured.");
						return 200;
					}
					backupLogs.Add(new JObject { ["backupJobID"] = Id(backupJob), ["date"] = DateTime.UtcNow, ["entryCount"] = connections.Count });
					answer = Ok();
					return 200;
				case "POST /backup/getdatabasebackuplogs":
					var jobId = JToken.Parse(text).ToString();
					answer = Ok(backupLogs.Where(l => Text(l, "backupJobID") == jobId).ToArray());
					return 200;
				case "GET /support/diagnostic":
					answer = Ok(new JObject
					{
						["serverName"] = Dns.GetHostName(),
						["serverDescription"] = "RDMS stand-in",
						["repositoryCount"] = repositories.Count,
						["entryCount"] = connections.Count,
						["sessionCount"] = sessions.Count,
						["entriesSize"] = connections.Sum(c => (Text(c, "data") ?? string.Empty).Length)
					});
					return 200;
			}

			if (parts.Length == 3 && parts[0] == "connection")
				return Entry(verb, parts, user, key, out answer);
			return 404;
		}

		private JObject Login(JObject request)
		{
			var parameters = (JObject)request.GetValue("LoginParameters", StringComparison.OrdinalIgnoreCase);
			var name = Text(request, "userName");
			byte[] key = null;
			var password = Text(parameters, "Password");

			var safeKey = Text(parameters, "SafeSessionKey");
			if (safeKey != null)
			{
				key = Hex(Encoding.ASCII.GetString(rsa.Decrypt(Hex(safeKey), false)));
				password = DecryptText(Text(parameters, "SafePassword"), key);
			}

			var user = users.FirstOrDefault(u => string.Equals(Text((JObject)u["userSecurity"], "name"), name, StringComparison.OrdinalIgnoreCase));
			if (user == null || Text(user, "password") != password)
				return new JObject { ["result"] = (int)ServerLoginResult.LoginFailed, ["message"] = "Invalid user name or password." };

			var email = Text(user, "twoFactorEmail");
			var phone = Text(user, "twoFactorPhone");
			if (email != null || phone != null)
			{
				var twoFactor = Text(parameters, "Twofactor");
				var code = twoFactor == null ? Text(parameters, "TwoFactorID") : XDocument.Parse(twoFactor).Root.Element("ValidationCode")?.Value;
				string expected;
				pendingCodes.TryGetValue(name, out expected);

				if (string.IsNullOrEmpty(code))
				{
					expected = new Random().Next(100000, 1000000).ToString();
					pendingCodes[name] = expected;
					SendCode(name, email, phone, expected);
					return new JObject
					{
						["result"] = (int)ServerLoginResult.TwoFactor,
						["twoFactorEntity"] = new JObject
						{
							["twoFactorAuthenticationType"] = (int)(email != null ? TwoFactorAuthenticationType.Email : TwoFactorAuthenticationType.SMS),
							["email"] = email,
							["phone"] = phone,
							["userName"] = name
						}
					};
				}

				if (code != expected)
					return new JObject { ["result"] = (int)ServerLoginResult.InvalidValidationCode };
				pendingCodes.Remove(name);
			}

			var token = Guid.NewGuid();
			sessions[token] = user;
			sessionKeys[token] = key;
			return new JObject
			{
				["result"] = (int)ServerLoginResult.Success,
				["tokenId"] = token,
				["userEntity"] = Public(user),
				["needToChangePasswordID"] = Id(user, "changePasswordID")
			};
		}

		private void SendCode(string name, string email, string phone, string code)
		{
			SentEmails.Add((email ?? phone) + ": your validation code is " + code);
			var service = new RDMSService();
			if (email == null && TwilioAccountSid != null)
			{
				service.SendTwoFactorSmsTwilio(TwilioAccountSid, TwilioAuthToken, TwilioFrom, new TwoFactorInfo { AccountName = phone, ValidationCode = code });
				return;
			}

			var mail = Settings;
			if (mail == null || !mail.EmailEnabled)
				return;

			if (email != null)
				service.SendTwoFactorValidationCode(mail.EmailHost, mail.EmailPort, mail.EmailEnableSSL, mail.EmailUserName, mail.EmailPassword, code, email, mail.EmailSendAs, true);
			else
				service.SendTwoFactorSmsCode(mail.EmailHost, mail.EmailPort, mail.EmailEnableSSL, mail.EmailUserName, mail.EmailPassword, code, phone, mail.EmailSendAs);
		}

		private JObject ChangePassword(JObject user, JObject request, byte[] key)
		{
			var safeOld = Text(request, "SafeOldPassword");
			var oldPassword = safeOld != null ? DecryptText(safeOld, key) : Text(request, "OldPassword");
			var safeNew = Text(request, "SafeNewPassword");
			var newPassword = safeNew != null ? DecryptText(safeNew, key) : Text(request, "NewPassword");
			var changePasswordId = Id(request, "ChangePasswordID");

			if (changePasswordId != Guid.Empty ? changePasswordId != Id(user, "changePasswordID") : Text(user, "password") != oldPassword)
				return Failed(SaveResult.Invalid, "The current password is wrong.");
			if (string.IsNullOrEmpty(newPassword))
				return Failed(SaveResult.InvalidInputData, "The new password is empty.");

			user["password"] = newPassword;
			user.Remove("changePasswordID");
			return Ok();
		}

		private void SaveConnection(JObject connection)
		{
			connections.RemoveAll(c => Id(c) == Id(connection));
			connection["rowVersion"] = ++version;
			connections.Add(connection);
		}

		private JObject DataSourceSettings(JObject options)
		{
			var repositoryId = Id(options, "repositoryID");
			var repository = repositories.FirstOrDefault(r => Id(r) == repositoryId) ?? new JObject { ["id"] = repositoryId, ["name"] = "Default" };
			return new JObject
			{
				["includeConnections"] = true,
				["connections"] = new JArray(connections.Where(c => Id(c, "repositoryID") == repositoryId)),
				["repository"] = repository,
				["repositoryID"] = repositoryId,
				["connectionCacheID"] = version.ToString(),
				["version"] = BitConverter.GetBytes(version)
			};
		}

		/// <summary>Whether the log entry passes the filter: the same entry and vault, started in the dates, each text found in its field.</summary>
		private static bool Matches(JObject log, JObject filter)
		{
			if (filter == null)
				return true;
			var connectionId = Text(filter, "connectionId");
			var repositoryId = Text(filter, "repositoryID");
			if ((connectionId != null && connectionId != Text(log, "connectionID")) || (repositoryId != null && repositoryId != Text(log, "repositoryID")))
				return false;

			var started = (DateTime?)log["startDateTime"];
			var from = (DateTime?)filter["startDate"] ?? (DateTime?)filter["startDateUTC"];
			var to = (DateTime?)filter["endDate"] ?? (DateTime?)filter["endDateUTC"];
			if ((from != null && !(started >= from)) || (to != null && !(started <= to)))
				return false;

			var fields = new[] { "closePrompt", "comment", "connectionName", "groupName", "loggedUserName", "machineName", "message", "prompt", "ticketNumber", "userName" };
			return fields.All(f => Text(filter, f) == null || (Text(log, f) ?? string.Empty).IndexOf(Text(filter, f), StringComparison.OrdinalIgnoreCase) >= 0);
		}

		private JObject NewState(Guid connectionId, ConnectionStateType type, JObject user, string comment, JToken expirationDate)
		{
			return new JObject
			{
				["connectionID"] = connectionId,
				["state"] = (int)type,
				["userID"] = user["userSecurity"]["id"],
				["creationUsername"] = user["userSecurity"]["name"],
				["creationDate"] = DateTime.UtcNow,
				["comment"] = comment,
				["expirationDate"] = expirationDate
			};
		}

		private JObject FindState(Guid connectionId, ConnectionStateType type)
		{
			return states.FirstOrDefault(s => Id(s, "connectionID") == connectionId && (int)s["state"] == (int)type);
		}

		/// <summary>The routes of one entry: /connection/{action}/{id}, or /connection/{id}/next-action.</summary>
		private int Entry(string verb, string[] parts, JObject user, byte[] key, out object answer)
		{
			answer = Ok();
			Guid id;
			Guid.TryParse(parts[2], out id);
			switch (verb + " " + parts[1])
			{
				case "DELETE delete":
					var deleted = connections.RemoveAll(c => Id(c) == id) > 0;
					version++;
					answer = deleted ? Ok() : Failed(SaveResult.NotFound, "The entry does not exist.");
					return 200;
				case "PUT checkin":
					states.Remove(FindState(id, ConnectionStateType.CheckedOut));
					return 200;
				case "GET getcheckout":
					answer = Ok(FindState(id, ConnectionStateType.CheckedOut));
					return 200;
				case "POST lockedit":
					if (FindState(id, ConnectionStateType.LockEdit) == null)
						states.Add(NewState(id, ConnectionStateType.LockEdit, user, null, null));
					return 200;
				case "GET getlockedit":
					answer = Ok(FindState(id, ConnectionStateType.LockEdit));
					return 200;
				case "PUT releaselockedit":
					states.Remove(FindState(id, ConnectionStateType.LockEdit));
					return 200;
				case "GET cacheidandversion":
					answer = Ok(new JObject { ["connectionCacheID"] = version.ToString(), ["intelligentCacheID"] = version.ToString(), ["version"] = BitConverter.GetBytes(version) });
					return 200;
				case "GET server-time":
					var time = Encrypt(id.ToByteArray().Concat(BitConverter.GetBytes(DateTime.UtcNow.Ticks)).ToArray(), key);
					answer = Ok(Convert.ToBase64String(time));
					return 200;
			}

			if (verb == "GET" && parts[2] == "next-action")
				return NextAction(parts[1], user, out answer);
			return 404;
		}

		/// <summary>What a user must do before using a PAM credential: wait for it, check it out, or nothing.</summary>
		private int NextAction(string credentialId, JObject user, out object answer)
		{
			JObject credential;
			Guid id;
			answer = null;
			if (!Guid.TryParse(credentialId, out id) || !pamCredentials.TryGetValue(id, out credential))
				return 404;

			var active = checkouts.FirstOrDefault(c => Id(c, "credentialID") == id && (int)c["status"] == (int)CheckoutStatus.Active);
			var action = active == null ? EntryActions.CredentialStartCheckout
				: Id(active, "userID") == Id((JObject)user["userSecurity"]) ? EntryActions.Ready : EntryActions.CredentialWaitForAvailability;
			answer = Ok(new JObject { ["nextAction"] = (int)action, ["credentialLabel"] = credential["label"] });
			return 200;
		}

		private int Todo(string[] parts, JObject json, out object answer)
		{
			answer = Ok();
			if (parts.Length == 2 && parts[1] == "savetodo")
			{
				todos.RemoveAll(t => Id(t) == Id(json));
				todos.Add(json);
				return 200;
			}

			if (parts.Length != 2 || parts[1] != "get-todo-data")
				return 404;
			var connectionId = Text(json, "connectionID");
			var todoId = Text(json, "todoID");
			answer = Ok(todos.Where(t => (connectionId == null || Text(t, "connectionID") == connectionId) && (todoId == null || Text(t, "id") == todoId)).ToArray());
			return 200;
		}

		private int Handbook(string verb, string[] parts, JObject json, JObject user, out object answer)
		{
			answer = Ok();
			if (parts.Length == 2 && parts[1] == "pages" && verb != "GET")
			{
				var existing = handbookPages.FirstOrDefault(p => Text(p, "id") == Text(json, "id"));
				if (verb == "PUT" && existing == null)
					return 404;
				if (existing == null)
				{
					json["id"] = Text(json, "id") ?? Guid.NewGuid().ToString();
					json["creationDate"] = DateTime.UtcNow;
					json["creationUsername"] = user["userSecurity"]["name"];
				}
				else
				{
					handbookPages.Remove(existing);
					json["creationDate"] = existing["creationDate"];
					json["creationUsername"] = existing["creationUsername"];
				}

				json["modifiedDate"] = DateTime.UtcNow;
				json["modifiedUsername"] = user["userSecurity"]["name"];
				handbookPages.Add(json);
				answer = Ok(json);
				return 200;
			}

			if (verb == "DELETE" && parts.Length == 3 && parts[1] == "pages")
			{
				answer = handbookPages.RemoveAll(p => Text(p, "id") == parts[2]) > 0 ? Ok() : Failed(SaveResult.NotFound, "The page does not exist.");
				return 200;
			}

			if (verb == "GET" && parts.Length == 2)
			{
				answer = Ok(handbookPages.Where(p => Text(p, "connectionID") == parts[1]).OrderBy(p => (int?)p["sortPriority"] ?? 0).ToArray());
				return 200;
			}

			return 404;
		}

		private int Attachment(string verb, string[] parts, JObject json, byte[] body, byte[] key, out object answer)
		{
			answer = null;
			Guid id;
			Guid.TryParse(parts.Length > 1 ? parts[1] : null, out id);

			if (verb == "POST" && parts.Length == 2 && parts[1] == "save")
			{
				attachments.RemoveAll(a => Id(a) == Id(json));
				attachments.Add(json);
				answer = Ok();
				return 200;
			}

			if (parts.Length == 3 && parts[2] == "document")
			{
				if (verb == "POST")
				{
					documents[id] = Decrypt(body, key);
					answer = Ok();
					return 200;
				}

				byte[] document;
				if (!documents.TryGetValue(id, out document))
					return 404;
				answer = Encrypt(document, key);
				return 200;
			}

			if (verb == "DELETE" && parts.Length == 3 && parts[1] == "delete")
			{
				Guid.TryParse(parts[2], out id);
				attachments.RemoveAll(a => Id(a) == id);
				documents.Remove(id);
				answer = Ok();
				return 200;
			}

			if (verb == "GET" && parts.Length == 2)
			{
				answer = Ok(attachments.Where(a => Text(a, "connectionID") == parts[1]).ToArray());
				return 200;
			}

			return 404;
		}

		private int Pam(string verb, string[] parts, string credentialQuery, JObject json, JObject user, byte[] key, out object answer)
		{
			answer = null;
			var userId = Id((JObject)user["userSecurity"]);

			if (parts.Length >= 2 && parts[1] == "checkouts")
			{
				if (verb == "GET")
				{
					Guid credentialId;
					if (!Guid.TryParse(credentialQuery, out credentialId) || !pamCredentials.ContainsKey(credentialId))
						return 404;
					answer = checkouts.Where(c => Id(c, "credentialID") == credentialId).ToArray();
					return 200;
				}

				if (verb == "POST")
				{
					JObject credential;
					if (!pamCredentials.TryGetValue(Id(json, "credentialID"), out credential))
						return 404;
					if (checkouts.Any(c => Id(c, "credentialID") == Id(credential) && (int)c["status"] == (int)CheckoutStatus.Active && Id(c, "userID") != userId))
						return 403;

					var checkout = (JObject)json.DeepClone();
					checkout["id"] = Guid.NewGuid();
					checkout["userID"] = userId;
					checkout["userName"] = user["userSecurity"]["name"];
					checkout["credentialName"] = credential["label"];
					checkout["status"] = (int)CheckoutStatus.Active;
					checkout["checkoutDateTime"] = DateTime.UtcNow;
					checkouts.Add(checkout);
					answer = checkout;
					return 200;
				}

				var existing = parts.Length == 3 ? checkouts.FirstOrDefault(c => Id(c).ToString() == parts[2]) : null;
				if (existing == null)
					return 404;
				if (Id(existing, "userID") != userId)
					return 403;
				existing["status"] = json["status"];
				if ((int)existing["status"] == (int)CheckoutStatus.Ended)
					existing["checkInDateTime"] = DateTime.UtcNow;
				answer = existing;
				return 200;
			}

			if (verb == "GET" && parts.Length == 3 && parts[1] == "passwords")
			{
				Guid credentialId;
				JObject credential;
				if (!Guid.TryParse(parts[2], out credentialId) || !pamCredentials.TryGetValue(credentialId, out credential))
					return 404;
				if (!checkouts.Any(c => Id(c, "credentialID") == credentialId && Id(c, "userID") == userId && (int)c["status"] == (int)CheckoutStatus.Active))
					return 403;
				answer = Hex(Encrypt(Encoding.UTF8.GetBytes(Text(credential, "password")), key));
				return 200;
			}

			return 404;
		}
	}
}
