// Stand-in for the True Key servers (none can be had here): HTTP on loopback, answering the JSON posts that
// TrueKeyService makes. It holds one account with its vault entries, registers devices, checks the password
// hash and the device's HMAC of each transaction, asks an untrusted device for an e-mail confirmation, and
// hands the vault encrypted as the client decrypts it (PBKDF2-SHA256 key, AES-CCM with 13-byte nonce, 16-byte tag).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.Stubs.TrueKey
{
	public sealed class TrueKeyServer : IDisposable
	{
		private const int Iterations = 10000;

		private readonly List<JObject> accounts = new List<JObject>();
		private readonly Dictionary<string, byte[]> devices = new Dictionary<string, byte[]>();
		private readonly List<string> emails = new List<string>();
		private readonly Dictionary<string, bool> secrets = new Dictionary<string, bool>();
		private readonly HttpListener listener = new HttpListener();
		private readonly byte[] masterKey = Random(32);
		private readonly string password;
		private readonly HashSet<string> tokens = new HashSet<string>();
		private readonly Dictionary<string, string> transactions = new Dictionary<string, string>();
		private readonly HashSet<string> trustedDevices = new HashSet<string>();
		private readonly string username;

		public TrueKeyServer(string username, string password)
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

		public void AddAccount(string name, string login, string accountPassword, string url, string note)
		{
			lock (accounts)
				accounts.Add(new JObject { ["id"] = accounts.Count + 1, ["name"] = name, ["username"] = login, ["password"] = accountPassword, ["url"] = url, ["note"] = note });
		}

		// The user follows the link of the last confirmation e-mail sent; false when none was sent.
		public bool ConfirmEmail()
		{
			lock (accounts)
			{
				if (emails.Count == 0)
					return false;
				secrets[emails[emails.Count - 1]] = true;
				return true;
			}
		}

		public void Dispose()
		{
			listener.Close();
		}

		private JObject Answer(string path, JObject request)
		{
			switch (path)
			{
				case "/device/register":
				{
					var seed = Random(32);
					var token = NewId();
					devices[token] = seed;
					return new JObject { ["id"] = Convert.ToBase64String(new byte[] { 1 }.Concat(seed).ToArray()), ["token"] = token };
				}
				case "/auth/start":
				{
					if ((string)request["username"] != username || !devices.ContainsKey((string)request["deviceToken"] ?? string.Empty))
						return Error("Unknown user or device");
					var transaction = NewId();
					transactions[transaction] = (string)request["deviceToken"];
					return new JObject { ["transactionId"] = transaction };
				}
				case "/auth/password":
				{
					string device;
					if (!transactions.TryGetValue((string)request["transactionId"] ?? string.Empty, out device))
						return Error("Unknown transaction");
					using (var hmac = new HMACSHA256(devices[device]))
						if ((string)request["otp"] != Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes((string)request["transactionId"]))))
							return Error("Device not recognised");
					using (var sha = SHA256.Create())
						if ((string)request["username"] != username || (string)request["password"] != Convert.ToBase64String(Derive(password, sha.ComputeHash(Encoding.UTF8.GetBytes(username)))))
							return Error("Wrong username or password");
					if (trustedDevices.Contains(device))
						return new JObject { ["method"] = "Token", ["token"] = NewToken() };
					var secret = NewId();
					secrets[secret] = false;
					emails.Add(secret);
					return new JObject { ["method"] = "Email", ["secret"] = secret, ["devices"] = new JArray() };
				}
				case "/auth/email":
				{
					var secret = (string)request["secret"] ?? string.Empty;
					if ((string)request["username"] != username || !secrets.ContainsKey(secret))
						return Error("Unknown authentication");
					emails.Add(secret);
					return new JObject();
				}
				case "/auth/poll":
				{
					var secret = (string)request["secret"] ?? string.Empty;
					bool confirmed;
					if (!secrets.TryGetValue(secret, out confirmed))
						return Error("Unknown authentication");
					if (!confirmed)
						return new JObject { ["token"] = null };
					secrets.Remove(secret);
					return new JObject { ["token"] = NewToken() };
				}
				case "/device/trust":
				{
					string device;
					if (!tokens.Contains((string)request["token"] ?? string.Empty) || !transactions.TryGetValue((string)request["transactionId"] ?? string.Empty, out device) || device != (string)request["deviceToken"])
						return Error("Not authorised");
					trustedDevices.Add(device);
					return new JObject();
				}
				case "/vault":
				{
					if (!tokens.Contains((string)request["token"] ?? string.Empty))
						return Error("Not authorised");
					var salt = Random(16);
					return new JObject
					{
						["masterKeySalt"] = salt,
						["encryptedMasterKey"] = Encrypt(Derive(password, salt), masterKey),
						["encryptedAccounts"] = new JArray(accounts.Select(account => new JObject
						{
							["id"] = account["id"],
							["name"] = account["name"],
							["username"] = account["username"],
							["encryptedPassword"] = Encrypt(masterKey, Encoding.UTF8.GetBytes((string)account["password"])),
							["url"] = account["url"],
							["encryptedNote"] = Encrypt(masterKey, Encoding.UTF8.GetBytes((string)account["note"]))
						}))
					};
				}
				default:
					return Error("Not found");
			}
		}

		private static byte[] Derive(string secret, byte[] salt)
		{
			using (var kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(secret), salt, Iterations, HashAlgorithmName.SHA256))
				return kdf.GetBytes(32);
		}

		// AES-CCM, no associated data: nonce (13) || ciphertext || tag (16), 2-byte length field.
		private static byte[] Encrypt(byte[] key, byte[] plain)
		{
			var nonce = Random(13);
			using (var aes = Aes.Create())
			{
				aes.Mode = CipherMode.ECB;
				aes.Padding = PaddingMode.None;
				aes.Key = key;
				using (var block = aes.CreateEncryptor())
				{
					Func<int, int, byte[]> counterBlock = (flags, count) =>
					{
						var b = new byte[16];
						b[0] = (byte)flags;
						nonce.CopyTo(b, 1);
						b[14] = (byte)(count >> 8);
						b[15] = (byte)count;
						return block.TransformFinalBlock(b, 0, 16);
					};

					var mac = counterBlock(8 * 7 + 1, plain.Length);
					var cipher = new byte[plain.Length];
					for (var offset = 0; offset < plain.Length; offset += 16)
					{
						var stream = counterBlock(1, offset / 16 + 1);
						for (var i = 0; i < 16 && offset + i < plain.Length; i++)
						{
							mac[i] ^= plain[offset + i];
							cipher[offset + i] = (byte)(plain[offset + i] ^ stream[i]);
						}
						mac = block.TransformFinalBlock(mac, 0, 16);
					}

					var tagMask = counterBlock(1, 0);
					return nonce.Concat(cipher).Concat(mac.Select((b, i) => (byte)(b ^ tagMask[i]))).ToArray();
				}
			}
		}

		private static JObject Error(string message)
		{
			return new JObject { ["error"] = message };
		}

		private static string NewId()
		{
			return Guid.NewGuid().ToString("N");
		}

		private string NewToken()
		{
			var token = NewId();
			tokens.Add(token);
			return token;
		}

		private static byte[] Random(int length)
		{
			var bytes = new byte[length];
			using (var random = RandomNumberGenerator.Create())
				random.GetBytes(bytes);
			return bytes;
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

				JObject answer;
				try
				{
					string body;
					using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
						body = reader.ReadToEnd();
					lock (accounts)
						answer = Answer(context.Request.Url.AbsolutePath, JObject.Parse(body));
				}
				catch (JsonException exception)
				{
					answer = Error(exception.Message);
				}

				if (answer["error"] != null)
					context.Response.StatusCode = (string)answer["error"] == "Not found" ? 404 : 400;
				var data = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(data, 0, data.Length);
				context.Response.Close();
			}
		}
	}
}
