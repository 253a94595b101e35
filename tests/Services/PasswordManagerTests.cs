using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Daldevel.Hub.Interoperability.Entities.Authentication;
using Daldevel.Hub.Interoperability.Entities.Entries;
using Daldevel.Hub.Interoperability.Manager;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Stubs.Passwords;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class PasswordManagerTests : IDisposable
	{
		private const string User = "ann@example.com";

		private static readonly Item[] Items =
		{
			new Item("1", "Router", "root", "r00t!", "Network"),
			new Item("2", "Mail server", "admin", "4dm1n", "Office")
		};

		private readonly List<string> errors = new List<string>();
		private readonly Queue<string> selections = new Queue<string>();
		private readonly Queue<string> passphrases = new Queue<string>();
		private readonly PasswordServer server = new PasswordServer();

		public PasswordManagerTests()
		{
			Program.Start(Answer);
		}

		public void Dispose()
		{
			server.Dispose();
			Application.Shutdown();
		}

		[Fact]
		public void OnePasswordReadsTheLocalKeychainAndOpensTheVaultsOfTheAccount()
		{
			var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".agilekeychain");
			WriteKeychain(folder, "keychain-secret");
			var service = (OnePasswordService)ServiceContainer.Resolve<IOnePasswordService>();

			Assert.Null(service.GetKeyChain(folder, "wrong"));
			var connection = new CredentialsConnection { OnePasswordDatabase = folder, OnePasswordDatabasePassword = "keychain-secret" };
			selections.Enqueue("A1");
			selections.Enqueue("B2");
			var first = service.SelectOnePasswordEntry(connection);
			var second = service.SelectOnePasswordEntry(connection);
			Assert.Equal(new[] { "root", "r00t!", "admin", "4dm1n" }, new[] { first.Username, first.Password, second.Username, second.Password });
			Directory.Delete(folder, true);

			server.AddAccount("1password", User, "op-secret", "A3-ACCOUNT-KEY", Items);
			PasswordManagerAccess.OnePassword.Client.RegionUrls[PasswordManagerAccess.OnePassword.Client.Region.Global] = server.BaseAddress + "1password";
			Assert.False(service.Initialize(User, "op-secret", "A3-OTHER-KEY", "device", OnePasswordWebEndpoint.Global));
			Assert.True(service.Initialize(User, "op-secret", "A3-ACCOUNT-KEY", "device", OnePasswordWebEndpoint.Global));
			Assert.Equal(new[] { "Network: root r00t!", "Office: admin 4dm1n" }, service.Vaults.SelectMany(v => v.Accounts.Select(a => v.Name + ": " + a.Username + " " + a.Password)));
		}

		[Fact]
		public void LastPassGivesTheAccountsOfTheVault()
		{
			server.AddAccount("lastpass", User, "lp-secret", null, Items);
			LastPassManagement.Vault.BaseUrl = server.BaseAddress + "lastpass";
			var service = (LastPassService)ServiceContainer.Resolve<ILastPassService>();
			var connection = new CredentialsConnection { LastPassAccountName = User, LastPassPassword = "wrong" };

			service.Init(connection);
			Assert.False(service.IsInitialized);
			Assert.Equal(new[] { MsgResources.LastPassExceptionMessage_InvalidPasword }, errors);

			connection.LastPassPassword = "lp-secret";
			service.Init(connection);
			Assert.True(service.TryGetItem("1", out var first));
			Assert.True(service.TryGetItem("2", out var second));
			Assert.Equal(new[] { "root", "r00t!", "admin", "4dm1n" }, new[] { first.Username, first.Password, second.Username, second.Password });
		}

		[Fact]
		public void PasswordBoxGivesTheAccountsOfTheVault()
		{
			server.AddAccount("passwordbox", User, "pb-secret", null, Items);
			PasswordBoxManagement.Vault.BaseUrl = server.BaseAddress + "passwordbox";
			var service = (PasswordBoxService)ServiceContainer.Resolve<IPasswordBoxService>();
			var connection = new CredentialsConnection { PasswordBoxAccountName = User, PasswordBoxPassword = "wrong" };

			service.Init(connection);
			Assert.False(service.IsInitialized);

			connection.PasswordBoxPassword = "pb-secret";
			service.Init(connection);
			Assert.True(service.TryGetItem("1", out var first));
			Assert.True(service.TryGetItem("2", out var second));
			Assert.Equal(new[] { "root", "r00t!", "admin", "4dm1n" }, new[] { first.Username, first.Password, second.Username, second.Password });

			// A wrong passphrase typed at the prompt is not kept: the user is asked again.
			var prompted = new CredentialsConnection { PasswordBoxAccountName = User };
			passphrases.Enqueue("wrong");
			passphrases.Enqueue("pb-secret");
			service.Init(prompted);
			Assert.False(service.IsInitialized);
			service.Init(prompted);
			Assert.True(service.IsInitialized);
		}

		[Fact]
		public void StickyPasswordGivesTheAccountsOfTheVault()
		{
			server.AddAccount("sticky", User, "sp-secret", null, Items);
			StickyPasswordManagement.Vault.BaseUrl = server.BaseAddress + "sticky";
			var service = (StickyPasswordService)ServiceContainer.Resolve<IStickyPasswordService>();

			Assert.False(service.Initialize(User, "wrong"));
			Assert.Contains("The password is wrong.", errors);

			Assert.True(service.Initialize(User, "sp-secret"));
			var first = service.GetAccount(1);
			var second = service.GetAccount(2);
			Assert.Equal(new[] { "root", "r00t!", "admin", "4dm1n" }, new[] { first.Username, first.Password, second.Username, second.Password });
		}

		[Fact]
		public void ZohoVaultOpensTheVaultWithThePassphrase()
		{
			server.AddAccount("zoho", User, "zoho-secret", "zoho-passphrase", Items);
			PasswordManagerAccess.ZohoVault.Vault.BaseUrl = server.BaseAddress + "zoho";
			var service = (ZohoVaultService)ServiceContainer.Resolve<IZohoVaultService>();

			Assert.False(service.InitializeVault(User, "zoho-secret", "wrong"));
			Assert.Empty(service.GetAccounts());

			Assert.True(service.InitializeVault(User, "zoho-secret", "zoho-passphrase"));
			var first = service.GetAccount("1");
			var second = service.GetAccount("2");
			Assert.Equal(new[] { "root", "r00t!", "admin", "4dm1n" }, new[] { first.Username, first.Password, second.Username, second.Password });
		}

		[Fact]
		public void PMProGivesTheAccountNamesAndPasswordsOfTheResources()
		{
			server.AddAccount("pmpro", null, "PMP-TOKEN", null, Items);
			var service = (PmProService)ServiceContainer.Resolve<IPMProService>();
			var connection = new CredentialsConnection { PMProWebUrl = "http://127.0.0.1", PMProPort = new Uri(server.BaseAddress).Port, PMProAuthToken = "wrong", PMProResourceID = "1", PMProAccountID = "1" };

			Assert.Null(service.GetPassword(connection));
			Assert.Equal(new[] { "Invalid AUTHTOKEN" }, errors);

			connection.PMProAuthToken = "PMP-TOKEN";
			var credentials = new List<string>();
			foreach (var resource in PMProManager.GetResources(server.BaseAddress, connection.PMProAuthToken))
			{
				connection.PMProResourceID = resource.Key;
				connection.PMProAccountID = PMProManager.GetAccounts(connection).Single().Key;
				credentials.Add(service.GetAccountName(connection));
				credentials.Add(service.GetPassword(connection));
			}

			Assert.Equal(new[] { "root", "r00t!", "admin", "4dm1n" }, credentials);
		}

		[Fact]
		public void TeamPassGivesTheFoldersAndItemsOfTheUser()
		{
			server.AddAccount("teampass", "ann", "TP-KEY", null, Items);
			var service = (TeamPassService)ServiceContainer.Resolve<ITeamPassService>();

			var refusal = Assert.Throws<AggregateException>(() => service.GetItem(server.BaseAddress, "wrong", "1"));
			Assert.IsType<InvalidOperationException>(refusal.InnerException);

			Assert.Equal(new[] { "Network", "Office" }, service.GetFolders(server.BaseAddress, "TP-KEY", "ann").Select(f => f.Title));
			var first = service.GetItem(server.BaseAddress, "TP-KEY", "1");
			var second = service.GetItem(server.BaseAddress, "TP-KEY", "2;1");
			Assert.Equal(new[] { "root", "r00t!", "admin", "4dm1n" }, new[] { first[0, 0], first[0, 1], second[0, 0], second[0, 1] });
		}

		[Fact]
		public void BitwardenOpensTheVaultOnTheGivenServer()
		{
			server.AddAccount("bitwarden", User, "bw-secret", null, Items);
			var service = (BitwardenService)ServiceContainer.Resolve<IBitwardenService>();

			Assert.False(service.Initialize(User, "wrong", server.BaseAddress + "bitwarden"));
			Assert.Contains("The password is wrong.", errors);

			Assert.True(service.Initialize(User, "bw-secret", server.BaseAddress + "bitwarden"));
			var first = service.GetAccount("Router");
			var second = service.GetAccount("Mail server");
			Assert.Equal(new[] { "root", "r00t!", "admin", "4dm1n" }, new[] { first.Username, first.Password, second.Username, second.Password });
		}

		[Fact]
		public void HubTakesTheEntriesPushedToItsVault()
		{
			server.AddAccount("hub", User, "ACCESS-TOKEN", "master-key", Items[0]);
			DaldevelHubImporterManager.HubClientImporter.UpdateTokens(new LucidTokens { AccessToken = "ACCESS-TOKEN", RefreshToken = "REFRESH-TOKEN" });
			var service = (DaldevelHubService)ServiceContainer.Resolve<IDaldevelHubService>();

			Assert.False(service.ConnectToHub(server.BaseAddress, "wrong", Guid.Empty));
			Assert.Equal(new[] { MsgResources.AccessDeniedMakeSureYourHostAndMasterKeyAreValid }, errors);

			Assert.True(service.ConnectToHub(server.BaseAddress, "master-key", Guid.Empty));
			var instance = HubInstanceRegistry.Get(server.BaseAddress, User);
			var vault = service.GetVaults(instance).Single();
			foreach (var item in Items.Skip(1))
			{
				var entry = new CredentialEntry { Name = item.Name, VaultID = vault.ID };
				entry.Credential.Username = item.UserName;
				entry.Credential.Password = item.Password;
				Assert.True(DaldevelHubImporterManager.ImportEntry(entry));
			}

			var entries = service.GetEntries(instance, vault.ID);
			Assert.Equal(new[] { "Router: root r00t!", "Mail server: admin 4dm1n" }, entries.Select(e => e.Name + ": " + e.Credential.Username + " " + e.Credential.Password));
			Assert.Equal("admin", service.GetEntry(instance, entries[1].ID).Credential.Username);
		}

		private object Answer(MethodInfo method, object[] args)
		{
			switch (method.Name)
			{
				case "ShowErrorMessage":
					errors.Add((string)args[0]);
					break;
				case "ShowSelectOnePasswordEntry":
					return new PasswordManagerEntryResult { UuId = selections.Dequeue() };
				case "ShowPasswordBoxLogin":
					return new PasswordManagerLoginResult { Passphrase = passphrases.Dequeue() };
			}

			return HostPrompt.DefaultAnswer(method, args);
		}

		// An Agile Keychain folder, as 1Password writes it: a key encrypted with the master password, and the items.
		private static void WriteKeychain(string path, string password)
		{
			var folder = Directory.CreateDirectory(Path.Combine(path, "data", "default")).FullName;
			var key = Random(1024);
			var salt = Random(8);
			byte[] derived;
			using (var kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), salt, 1000))
				derived = kdf.GetBytes(32);
			var data = Convert.ToBase64String(Encoding.ASCII.GetBytes("Salted__").Concat(salt).Concat(Encrypt(key, derived.Take(16).ToArray(), derived.Skip(16).ToArray())).ToArray());
			var list = new JArray(new JObject { ["data"] = data, ["validation"] = Encrypt(key, key), ["level"] = "SL5", ["identifier"] = "K1", ["iterations"] = 1000 });
			File.WriteAllText(Path.Combine(folder, "encryptionKeys.js"), new JObject { ["list"] = list, ["SL5"] = "K1" }.ToString());

			foreach (var item in new[] { new[] { "A1", "Router", "root", "r00t!" }, new[] { "B2", "Mail server", "admin", "4dm1n" } })
			{
				var fields = new JArray(new JObject { ["designation"] = "username", ["value"] = item[2] }, new JObject { ["designation"] = "password", ["value"] = item[3] });
				var encrypted = Encrypt(key, Encoding.UTF8.GetBytes(new JObject { ["fields"] = fields }.ToString()));
				File.WriteAllText(Path.Combine(folder, item[0] + ".1password"), new JObject { ["uuid"] = item[0], ["title"] = item[1], ["keyID"] = "K1", ["encrypted"] = encrypted }.ToString());
			}
		}

		// OpenSSL "Salted__" format, key and IV from MD5 of the password and salt.
		private static string Encrypt(byte[] password, byte[] plain)
		{
			var salt = Random(8);
			using (var md5 = MD5.Create())
			{
				var key = md5.ComputeHash(password.Concat(salt).ToArray());
				var iv = md5.ComputeHash(key.Concat(password).Concat(salt).ToArray());
				return Convert.ToBase64String(Encoding.ASCII.GetBytes("Salted__").Concat(salt).Concat(Encrypt(plain, key, iv)).ToArray());
			}
		}

		private static byte[] Encrypt(byte[] plain, byte[] key, byte[] iv)
		{
			using (var aes = Aes.Create())
			using (var encryptor = aes.CreateEncryptor(key, iv))
				return encryptor.TransformFinalBlock(plain, 0, plain.Length);
		}

		private static byte[] Random(int length)
		{
			var bytes = new byte[length];
			using (var random = RandomNumberGenerator.Create())
				random.GetBytes(bytes);
			return bytes;
		}
	}
}
