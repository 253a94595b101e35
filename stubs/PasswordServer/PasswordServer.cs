// Stand-in for the web services of the password managers (none can be had here): HTTP on loopback, answering the
// requests of their clients from the accounts it holds. An account belongs to a service and has a user name, the
// secret it signs in with (password, PMP auth token, TeamPass API key, Hub access token), an optional second secret
// (1Password account key, Zoho passphrase, Hub master key) and its items.
// - Vaults (LastPass, PasswordBox, Sticky Password, Zoho Vault, Bitwarden, 1Password: any other first path segment):
//   POST /{service}/login {username, hash} checks the hash of the password (HMAC-SHA256 of the password keyed with
//   PBKDF2-SHA256 of it, salted with the SHA-256 of the lower-case user name) and opens a session;
//   GET /{service}/vault (bearer session) gives the items, their user names and passwords encrypted (AES-256-CBC) with
//   the key derived the same way from the second secret, or from the password when there is none, and the user name
//   encrypted as a check. Refusals are 401 {error, message}.
// - PMP: GET /api/v1/resources[/{id}/accounts | /{id}/account/{id}[/password]], the auth token in the AUTHTOKEN header.
// - TeamPass: GET /api/index.php/read/items/{id;id} and /api/index.php/read/userfolders/{login}, ?apikey=.
// - Hub: POST /api/connect (bearer access token, {masterKey}) opens a session (401 unknown token, 403 wrong master
//   key); GET /api/vaults, /api/vaults/{id}/entries, /api/entries/{id}; POST /api/vaults/{id}/entries adds an entry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Daldevel.Stubs.FileHosts;
using Newtonsoft.Json.Linq;

namespace Daldevel.Stubs.Passwords
{
	public sealed class PasswordServer : LoopbackHttpServer
	{
		private const int Iterations = 5000;

		private readonly List<Account> accounts = new List<Account>();
		private readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();

		public PasswordServer(int port = 0)
			: base(port)
		{
		}

		public string BaseAddress => Address;

		/// <summary>
		/// Adds an account of a service ("lastpass", "pmpro", "teampass", "hub", ...; a vault service is reached at
		/// BaseAddress + service). For the Hub, the folders of the items are its vaults.
		/// </summary>
		public void AddAccount(string service, string userName, string password, string key, params Item[] items)
		{
			var account = new Account { Service = service, UserName = userName, Password = password, Key = key, Items = items.ToList() };
			foreach (var folder in items.Select(i => i.Folder).Distinct())
				account.Vaults[Guid.NewGuid()] = folder;
			foreach (var item in items)
			{
				account.Entries.Add(new JObject
				{
					["type"] = "CredentialEntry",
					["ID"] = Guid.NewGuid(),
					["Name"] = item.Name,
					["VaultID"] = account.Vaults.First(v => v.Value == item.Folder).Key,
					["Credential"] = new JObject { ["Username"] = item.UserName, ["Password"] = item.Password }
				});
			}

			lock (this)
				accounts.Add(account);
		}

		protected override byte[] Answer(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
		{
			var text = Encoding.UTF8.GetString(body);
			JToken answer;
			response.StatusCode = Answer(request, text.Length > 0 ? JObject.Parse(text) : new JObject(), out answer);
			response.ContentType = "application/json";
			return Encoding.UTF8.GetBytes(answer.ToString());
		}

		private int Answer(HttpListenerRequest request, JObject body, out JToken answer)
		{
			var path = request.Url.AbsolutePath.Trim('/').Split('/');
			var route = string.Join("/", path.Take(3));

			if (route == "api/v1/resources")
				return AnswerPMPro(request.Headers["AUTHTOKEN"], path, out answer);

			if (route == "api/index.php/read" && path.Length == 5)
				return AnswerTeamPass(request.QueryString["apikey"], path[3], path[4], out answer);

			if (path[0] == "api")
				return AnswerHub(request.HttpMethod, Bearer(request), path, body, out answer);

			if (path.Length == 2 && path[1] == "login" && request.HttpMethod == "POST")
				return Login(path[0], body, out answer);

			Account account;
			if (path.Length == 2 && path[1] == "vault" && sessions.TryGetValue(Bearer(request) ?? string.Empty, out account) && account.Service == path[0])
			{
				var key = Derive(account.Key ?? account.Password, account.UserName);
				answer = new JObject
				{
					["check"] = Encrypt(key, account.UserName.ToLowerInvariant()),
					["items"] = new JArray(account.Items.Select(i => new JObject
					{
						["id"] = i.Id,
						["name"] = i.Name,
						["folder"] = i.Folder,
						["username"] = Encrypt(key, i.UserName),
						["password"] = Encrypt(key, i.Password)
					}))
				};
				return 200;
			}

			return Error(401, "not_signed_in", "Sign in first.", out answer);
		}

		private int AnswerHub(string method, string token, string[] path, JObject body, out JToken answer)
		{
			Account account;
			if (path.Length == 2 && path[1] == "connect" && method == "POST")
			{
				account = accounts.FirstOrDefault(a => a.Service == "hub" && a.Password == token);
				if (account == null)
					return Error(401, "not_signed_in", "The access token is not valid.", out answer);
				if (account.Key != (string)body["masterKey"])
					return Error(403, "wrong_master_key", "The master key is not valid for " + account.UserName + ".", out answer);

				var session = Guid.NewGuid().ToString("N");
				sessions[session] = account;
				answer = new JObject { ["session"] = session, ["email"] = account.UserName };
				return 200;
			}

			if (!sessions.TryGetValue(token ?? string.Empty, out account) || account.Service != "hub")
				return Error(401, "not_signed_in", "Connect to the Hub first.", out answer);

			var id = path.Length > 2 ? Guid.Parse(path[2]) : Guid.Empty;
			if (path[1] == "vaults" && path.Length == 2)
			{
				answer = new JArray(account.Vaults.Select(v => new JObject { ["ID"] = v.Key, ["Name"] = v.Value }));
				return 200;
			}

			if (path[1] == "vaults" && path.Length == 4 && path[3] == "entries" && account.Vaults.ContainsKey(id))
			{
				if (method == "POST")
				{
					if ((Guid?)body["ID"] == null || (Guid)body["ID"] == Guid.Empty)
						body["ID"] = Guid.NewGuid();
					body["VaultID"] = id;
					account.Entries.RemoveAll(e => (Guid)e["ID"] == (Guid)body["ID"]);
					account.Entries.Add(body);
					answer = body;
					return 200;
				}

				answer = new JArray(account.Entries.Where(e => (Guid)e["VaultID"] == id));
				return 200;
			}

			answer = path[1] == "entries" ? account.Entries.FirstOrDefault(e => (Guid)e["ID"] == id) : null;
			return answer == null ? Error(404, "not_found", "No such vault or entry.", out answer) : 200;
		}

		private int AnswerPMPro(string token, string[] path, out JToken answer)
		{
			var account = accounts.FirstOrDefault(a => a.Service == "pmpro" && a.Password == token);
			var resources = account == null ? new string[0] : account.Items.Select(i => i.Folder).Distinct().ToArray();
			Func<string, JToken, string, JToken> operation = (name, details, error) => new JObject
			{
				["operation"] = new JObject
				{
					["name"] = name,
					["result"] = new JObject { ["status"] = error == null ? "SUCCESS" : "FAILED", ["message"] = error ?? "Operation completed" },
					["Details"] = details
				}
			};

			int index;
			var resource = path.Length > 3 && int.TryParse(path[3], out index) && index >= 1 && index <= resources.Length ? resources[index - 1] : null;
			var item = path.Length > 5 && resource != null ? account.Items.FirstOrDefault(i => i.Folder == resource && i.Id == path[5]) : null;
			if (account == null)
				answer = operation("AUTHENTICATION", null, "Invalid AUTHTOKEN");
			else if (path.Length == 3)
				answer = operation("GET RESOURCES", new JArray(resources.Select((r, i) => new JObject
				{
					["RESOURCE ID"] = (i + 1).ToString(),
					["RESOURCE NAME"] = r,
					["RESOURCE DESCRIPTION"] = string.Empty,
					["RESOURCE TYPE"] = "Linux",
					["NOOFACCOUNTS"] = account.Items.Count(a => a.Folder == r).ToString()
				})), null);
			else if (resource == null || (path.Length > 5 && item == null))
				answer = operation("GET RESOURCE ACCOUNTS", null, "Resource or account not found");
			else if (path.Length == 5 && path[4] == "accounts")
				answer = operation("GET RESOURCE ACCOUNTS", new JObject
				{
					["RESOURCE ID"] = path[3],
					["RESOURCE NAME"] = resource,
					["ACCOUNT LIST"] = new JArray(account.Items.Where(i => i.Folder == resource).Select(i => new JObject
					{
						["ACCOUNT ID"] = i.Id,
						["ACCOUNT NAME"] = i.UserName,
						["PASSWDID"] = i.Id,
						["PASSWORD STATUS"] = "****"
					}))
				}, null);
			else if (path.Length == 6)
				answer = operation("GET ACCOUNT DETAILS", new JObject { ["PASSWDID"] = item.Id, ["DESCRIPTION"] = item.Name, ["PASSWORD STATUS"] = "****" }, null);
			else
				answer = operation("GET PASSWORD", new JObject { ["PASSWORD"] = item.Password }, null);
			return 200;
		}

		private int AnswerTeamPass(string apiKey, string read, string argument, out JToken answer)
		{
			var account = accounts.FirstOrDefault(a => a.Service == "teampass" && a.Password == apiKey);
			var folders = account == null ? new string[0] : account.Items.Select(i => i.Folder).Distinct().ToArray();
			JArray result = null;
			if (account != null && read == "items")
				result = new JArray(argument.Split(';').Select(id => account.Items.FirstOrDefault(i => i.Id == Uri.UnescapeDataString(id))).Where(i => i != null).Select(i => new JObject
				{
					["id"] = i.Id,
					["label"] = i.Name,
					["login"] = i.UserName,
					["pw"] = i.Password,
					["folder_id"] = Array.IndexOf(folders, i.Folder) + 1,
					["path"] = i.Folder
				}));
			else if (account != null && read == "userfolders" && string.Equals(Uri.UnescapeDataString(argument), account.UserName, StringComparison.OrdinalIgnoreCase))
				result = new JArray(folders.Select((f, i) => new JObject
				{
					["id"] = i + 1,
					["parent_id"] = 0,
					["title"] = f,
					["level"] = 1,
					["access_type"] = "W",
					["path"] = f,
					["personal_folder"] = 0,
					["renewal_period"] = 0
				}));

			answer = result != null && result.Count > 0 ? result : new JObject { ["err"] = account == null ? "This api_key " + apiKey + " doesn't exist" : "No " + read + " found" };
			return 200;
		}

		private static string Bearer(HttpListenerRequest request)
		{
			var header = request.Headers["Authorization"];
			return header != null && header.StartsWith("Bearer ", StringComparison.Ordinal) ? header.Substring(7) : null;
		}

		private static byte[] Derive(string secret, string userName)
		{
			using (var sha = SHA256.Create())
			using (var kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(secret), sha.ComputeHash(Encoding.UTF8.GetBytes(userName.ToLowerInvariant())), Iterations, HashAlgorithmName.SHA256))
				return kdf.GetBytes(32);
		}

		private static string Encrypt(byte[] key, string text)
		{
			using (var aes = Aes.Create())
			{
				aes.Key = key;
				aes.GenerateIV();
				var plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
				using (var encryptor = aes.CreateEncryptor())
					return Convert.ToBase64String(aes.IV) + "|" + Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
			}
		}

		private static int Error(int status, string code, string message, out JToken answer)
		{
			answer = new JObject { ["error"] = code, ["message"] = message };
			return status;
		}

		private int Login(string service, JObject body, out JToken answer)
		{
			var userName = (string)body["username"] ?? string.Empty;
			var account = accounts.FirstOrDefault(a => a.Service == service && string.Equals(a.UserName, userName, StringComparison.OrdinalIgnoreCase));
			if (account == null)
				return Error(401, "unknown_user", "No account is registered under " + userName + ".", out answer);

			using (var hmac = new HMACSHA256(Derive(account.Password, userName)))
			{
				if (Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(account.Password))) != (string)body["hash"])
					return Error(401, "wrong_password", "The password is wrong.", out answer);
			}

			var session = Guid.NewGuid().ToString("N");
			sessions[session] = account;
			answer = new JObject { ["token"] = session };
			return 200;
		}

		private sealed class Account
		{
			public readonly List<JObject> Entries = new List<JObject>();
			public readonly Dictionary<Guid, string> Vaults = new Dictionary<Guid, string>();

			public List<Item> Items;
			public string Key;
			public string Password;
			public string Service;
			public string UserName;
		}
	}
}
