using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.Stubs.TrueKey;
using Daldevel.TrueKeyManagement;
using Xunit;

namespace Daldevel.Tests.TrueKey
{
	public class VaultTests
	{
		[Fact]
		public void OpenDecryptsTheAccountsAfterTheEmailConfirmation()
		{
			using (var server = NewServer())
			{
				var ui = new EmailUser(server, ITrueKeyUI.Answer.Check);

				var accounts = Vault.Open("jane@example.com", "master pässword", ui, new MemoryStorage(), new LoopbackHttp(server)).TrueKeyAccounts;

				Assert.Equal(1, ui.Prompts);
				Assert.Equal(new[] { "Mail", "Bank" }, accounts.Select(a => a.Name));
				Assert.Equal(new[] { "jane", "j.doe" }, accounts.Select(a => a.Username));
				Assert.Equal(new[] { "m41l-secret", "PIN: 4711 ✓" }, accounts.Select(a => a.Password));
				Assert.Equal("second account", accounts[1].Note);
			}
		}

		[Fact]
		public void ATrustedDeviceOpensWithoutAskingAgain()
		{
			using (var server = NewServer())
			{
				var storage = new MemoryStorage();
				var http = new LoopbackHttp(server);
				Vault.Open("jane@example.com", "master pässword", new EmailUser(server, ITrueKeyUI.Answer.Check), storage, http);
				var ui = new EmailUser(server, ITrueKeyUI.Answer.Check);

				var accounts = Vault.Open("jane@example.com", "master pässword", ui, storage, http).TrueKeyAccounts;

				Assert.Equal(0, ui.Prompts);
				Assert.Equal(2, accounts.Length);
			}
		}

		[Fact]
		public void CancellingTheConfirmationOrAWrongPasswordOpensNothing()
		{
			using (var server = NewServer())
			{
				var http = new LoopbackHttp(server);

				Assert.Throws<UserCancelledException>(() => Vault.Open("jane@example.com", "master pässword", new EmailUser(server, ITrueKeyUI.Answer.Cancel), new MemoryStorage(), http));
				var error = Assert.Throws<BaseException>(() => Vault.Open("jane@example.com", "wrong", new EmailUser(server, ITrueKeyUI.Answer.Check), new MemoryStorage(), http));
				Assert.Contains("Wrong username or password", error.Message);
			}
		}

		private static TrueKeyServer NewServer()
		{
			var server = new TrueKeyServer("jane@example.com", "master pässword");
			server.AddAccount("Mail", "jane", "m41l-secret", "https://mail.example.com", "");
			server.AddAccount("Bank", "j.doe", "PIN: 4711 ✓", "https://bank.example.com", "second account");
			return server;
		}

		// Sends every request to the stand-in, whatever address the client names.
		private sealed class LoopbackHttp : IHttpClient
		{
			private readonly string address;

			public LoopbackHttp(TrueKeyServer server)
			{
				address = server.BaseAddress;
			}

			public string Post(string url, string json)
			{
				return new HttpClient().Post(address + new Uri(url).AbsolutePath.TrimStart('/'), json);
			}
		}

		// A user who, asked to confirm by e-mail, follows the link (then checks) or cancels.
		private sealed class EmailUser : ITrueKeyUI
		{
			private readonly ITrueKeyUI.Answer answer;
			private readonly TrueKeyServer server;

			public EmailUser(TrueKeyServer server, ITrueKeyUI.Answer answer)
			{
				this.server = server;
				this.answer = answer;
			}

			public int Prompts { get; private set; }

			public ITrueKeyUI.Answer AskToChooseOob(string[] deviceNames, string username, ITrueKeyUI.Answer[] answers)
			{
				throw new InvalidOperationException("No device to choose");
			}

			public ITrueKeyUI.Answer AskToWaitForEmail(string username, ITrueKeyUI.Answer[] answers)
			{
				Prompts++;
				if (answer == ITrueKeyUI.Answer.Check)
					Assert.True(server.ConfirmEmail());
				return answer;
			}

			public ITrueKeyUI.Answer AskToWaitForOob(string deviceName, string username, ITrueKeyUI.Answer[] answers)
			{
				throw new InvalidOperationException("No device to wait for");
			}
		}

		private sealed class MemoryStorage : ITrueKeySecureStorage
		{
			private readonly Dictionary<string, string> values = new Dictionary<string, string>();

			public string LoadString(string name)
			{
				string value;
				return values.TryGetValue(name, out value) ? value : null;
			}

			public void StoreString(string name, string value)
			{
				values[name] = value;
			}
		}
	}
}
