using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class SecurityTests
	{
		private string validationMessage;

		private object Answer(System.Reflection.MethodInfo method, object[] args)
		{
			switch (method.Name)
			{
				case "ShowTextFieldSheetAlert":
					return "p@ss";
				case "ShowValidationMessage":
					validationMessage = (string)args[0];
					return null;
				default:
					return HostPrompt.DefaultAnswer(method, args);
			}
		}

		// A certificate with its private key in a .pfx file protected by "p@ss", made by openssl (installed by .ci/run).
		// Always the same key: Mono's PKCS#12 export, which keeps an installed certificate, loses the private key of about
		// one random key in seventy.
		private static readonly string[] PrivateKey =
		{
			"-----BEGIN PRIVATE KEY-----",
			"MIICeAIBADANBgkqhkiG9w0BAQEFAASCAmIwggJeAgEAAoGBALEUodRWefSApPnm",
			"Yo/2PbHfOZWgCWtNjcel15Oq3LVyU+w2a2Ieg7taNdlATR9EWJA5a6tN4KvQtPNd",
			"Z/4XZ2GD2D53Hao2DUo6NaNnprpVEmGstgZjHz0J2zVcVImM/X/AoU8hDj0OjAZb",
			"bWbUm0JNVgFNYSh9rv34hNRp4bsDAgMBAAECgYA7ee6Q3yq/EKZYuSTJra8zGwLA",
			"WqxPOhEwyWcK1gyjdO7zG6QdpJoiRz5m5c4BfncwmdisBNA9ZTAhvXG8SigSbVVz",
			"qb5Ux/H2SFsdoBdvLz52hjrFY4UmSbVoAzhytGJad/Y1edJ2ROyXt27clUux5iSc",
			"RAvqD9sGxvwk+UkkoQJBAOQFNUhQfX2Xx5Hr4x7uxo6ZAHz3O4l+l7F8F2F8ol5c",
			"Am1Z4z2L60DF/i5QE8NbsBb5GuDuagNeHKI5xKfFXSUCQQDGz0GTE1gY6OaaITWG",
			"HNzbM/N77huVEuy4ZH5Qzp+IE53cyNLWWDfCe3/TWOqgwnEFrHfKjmYjixe9/777",
			"lcMHAkEAi8zZpzWaSwdk14WNoah52nHaR8P5H8qazLmtSBr3He1Bm7PRzCleGj+K",
			"IPD9vPgZFWyzWxcxrlDkM15BwS8TdQJBAL/JdGLjiFsPYlZRrwaflVdJOJvXSXh3",
			"9zCykUB282McOW+hs/Ley3usE9XYsw8+RDXK+QzIbjPfnJnHu3+MK8UCQQCmEp/E",
			"kHtm0qPn+Y9yfJJA8UK9UF6Hx0TLT0r5NWNnGOHJJX1lWqcpDMWv+ljtVBjFN7mX",
			"zzKbkVjnAAawQpv7",
			"-----END PRIVATE KEY-----"
		};

		private static string CreatePfx(string folder)
		{
			Directory.CreateDirectory(folder);
			File.WriteAllLines(Path.Combine(folder, "key.pem"), PrivateKey);
			Openssl(folder, "req -x509 -key key.pem -out cert.pem -days 30 -subj /CN=web01");
			Openssl(folder, "pkcs12 -export -in cert.pem -inkey key.pem -out web01.pfx -passout pass:p@ss -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
			return Path.Combine(folder, "web01.pfx");
		}

		private static void Openssl(string folder, string arguments)
		{
			using (var process = Process.Start(new ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true }))
			{
				process.StandardError.ReadToEnd();
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
			}
		}

		[Fact]
		public void AnInstalledCertificateIsKeptDecryptsAndItsHostIsTrusted()
		{
			var folder = Path.Combine(Path.GetTempPath(), "rdm-cert-" + Guid.NewGuid());
			var pfx = CreatePfx(folder);
			Program.Start(Answer);
			var count = OptionManager.Options.InstalledCertificates.Count;

			// Installed twice by mistake: kept once.
			Assert.True(CertificateManager.InstallCertificate(pfx));
			Assert.True(CertificateManager.InstallCertificate(pfx));
			Assert.Equal(count + 1, OptionManager.Options.InstalledCertificates.Count);
			var thumbprint = new X509Certificate2(File.ReadAllBytes(pfx), "p@ss").Thumbprint;
			Application.Shutdown();

			Program.Start(Answer);
			var certificate = CertificateManager.FindCertificate(thumbprint);
			Assert.True(CertificateManager.IsCertificateHasPrivateKey(thumbprint));
			var secret = certificate.GetRSAPublicKey().Encrypt(Encoding.UTF8.GetBytes("vault key"), RSAEncryptionPadding.Pkcs1);
			var service = ServiceContainer.Resolve<ICertificateService>();
			Assert.Equal("vault key", Encoding.UTF8.GetString(service.DecryptData(secret, certificate)));

			var knownHosts = Path.Combine(folder, "known_hosts");
			CertificateManager.TrustCertificate("web01", "443", certificate, knownHosts, false);
			Assert.True(CertificateManager.IsCertificateTrusted("web01", "443", certificate, knownHosts));
			Assert.False(CertificateManager.IsCertificateTrusted("web01", "8443", certificate, knownHosts));

			Assert.True(CertificateManager.ValidateDN("CN=web01, O=Corp"));
			Assert.False(CertificateManager.ValidateDN("CN=web01, Corp"));
			Assert.False(string.IsNullOrEmpty(validationMessage));

			Assert.True(CertificateManager.UninstallCertificate(thumbprint));
			Assert.Null(CertificateManager.FindCertificate(thumbprint));
			Application.Shutdown();
			Directory.Delete(folder, true);
		}

		[Fact]
		public void TheLockHoldsAfterARestartAndOnlyItsPasswordUnlocksIt()
		{
			Program.Start(null);
			var dataSources = ConnectionManager.DataSources.Select(d => d.ID).ToArray();
			DataSourceManager.SelectDataSource(DataSourceManager.GetDefaultDataSource().ID);
			var entry = new Connection { Name = "Vault server", ConnectionType = ConnectionType.RDPConfigured, Host = "10.0.0.7" };
			ConnectionManager.SaveConnection(ConnectionManager.DataSource, entry);
			var lockService = (LockService)Kernel.LockService;
			lockService.SaveApplicationLogon("Lock-2024!", 5000);
			OptionManager.Options.DaldevelAccountApplicationPassword = "account secret";
			OptionManager.SaveOptions();
			Application.Shutdown();

			// The next run is a new process: the master key is gone, the start asks the password. A trailing space is
			// another password: refused, and no file changes.
			AdvancedEncryptionManager.Masterkey = null;
			var options = File.ReadAllBytes(FileManager.CurrentOptionFileName);
			Program.Start((method, args) => method.Name == "ShowLoginPassword" ? "Lock-2024! " : HostPrompt.DefaultAnswer(method, args));
			Assert.True(Kernel.LockService.IsLocked);
			Application.Shutdown();
			Assert.Equal(options, File.ReadAllBytes(FileManager.CurrentOptionFileName));

			Program.Start((method, args) => method.Name == "ShowLoginPassword" ? "Lock-2024!" : HostPrompt.DefaultAnswer(method, args));
			lockService = (LockService)Kernel.LockService;
			Assert.False(lockService.IsLocked);
			Assert.Equal(dataSources, ConnectionManager.DataSources.Select(d => d.ID).ToArray());
			DataSourceManager.SelectDataSource(DataSourceManager.GetDefaultDataSource().ID);
			ConnectionManager.LoadConnections(ConnectionManager.DataSource);
			Assert.Contains(ConnectionManager.Connections, c => c.ID == entry.ID);
			Assert.Equal("account secret", OptionManager.Options.DaldevelAccountApplicationPassword);

			lockService.Lock(false);
			Assert.True(lockService.IsLocked);
			Assert.True(lockService.EnsureApplicationUnlocked("Lock-2024!"));
			lockService.ClearApplicationLogon();
			Assert.Equal("account secret", OptionManager.Options.DaldevelAccountApplicationPassword);
			OptionManager.Options.DaldevelAccountApplicationPassword = null;
			Assert.False(lockService.IsLocked);
			ConnectionManager.DeleteConnection(ConnectionManager.DataSource, entry);
			Application.Shutdown();
		}

		[Fact]
		public void TheLocalDataSourceLetsItsUserDoEverythingButNullEntries()
		{
			Program.Start(null);
			DataSourceManager.SelectDataSource(DataSourceManager.GetDefaultDataSource().ID);
			SecurityManager.LoadSecurity(ConnectionManager.DataSource);
			var security = (SecurityService)ServiceContainer.Resolve<ISecurityService>();
			var entry = new Connection { Name = "Router", ConnectionType = ConnectionType.SSHShell, Host = "10.0.0.1" };

			Assert.True(security.IsAdministrator);
			Assert.True(security.CanEdit(entry).Result);
			Assert.True(security.CanViewPassword(entry));
			Assert.True(security.CanAdd(null).Result);
			Assert.False(security.CanDelete((Connection)null).Result);
			Assert.False(security.CanDelete(new Connection[0]));
			Assert.True(SecurityManager.HasAccess("not a group", new Guid[0]));
			Assert.False(SecurityManager.IsDenied(Guid.NewGuid().ToString(), true, new[] { "x" }));
			Application.Shutdown();
		}

		[Fact]
		public void TheDefaultComplexityRefusesAnEmptyPassword()
		{
			Program.Start(null);
			var complexity = ((PasswordComplexityService)ServiceContainer.Resolve<IPasswordComplexityService>()).GetPasswordComplexity(PasswordComplexityManager.DefaultID);

			Assert.False(PasswordComplexityManager.CheckPasswordComplexity(string.Empty, complexity));
			Assert.False(PasswordComplexityManager.CheckPasswordComplexity("longbutlowercase", complexity));
			Assert.True(PasswordComplexityManager.CheckPasswordComplexity("Tr0ub4dor&3xyz", complexity));
			Assert.Contains("Minimum length: 12", PasswordComplexityManager.GetPasswordComplexityRuleDetailsString(complexity));
			Assert.Equal("Very strong", ((PasswordStrengthService)ServiceContainer.Resolve<IPasswordStrengthService>()).GetQualityText(9));
			Application.Shutdown();
		}

		[Fact]
		public void TheOfflineFilesStayReadableAfterTheOfflinePasswordChanges()
		{
			EntryHost.Start();
			OfflineManager.SetPrivateConnections("<private vault/>", "cache-1");
			OfflineManager.ChangeOfflineSecurity(OfflineSecurity.Weak, "Offline-Pass-1", false);
			Assert.Equal(new[] { "<private vault/>", "cache-1" }, new[] { OfflineManager.PrivateConnections, OfflineManager.PrivateConnectionCacheID });
			OfflineManager.ChangeOfflineSecurity(OfflineSecurity.Weak, string.Empty, false);
			OfflineManager.ClearCache(DataSourceManager.DataSource, null);
			Application.Shutdown();
		}
	}
}
