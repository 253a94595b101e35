using System;
using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class EncryptionManagerTests
	{
		[Fact]
		public void TextEncryptedWithAPassphraseComesBackOnlyWithIt()
		{
			var cipherText = EncryptionManager.EncryptWithSalt("s3cr3t pässword", "master key", "salt");

			Assert.NotEqual("s3cr3t pässword", cipherText);
			Assert.Equal("s3cr3t pässword", EncryptionManager.DecryptWithSalt(cipherText, "master key", "salt"));
			// Another key fails the padding check, or (with about one random IV in 256) gives other bytes.
			string decrypted = null;
			try
			{
				decrypted = EncryptionManager.DecryptWithSalt(cipherText, "other key", "salt");
			}
			catch (CryptographicException)
			{
			}

			Assert.NotEqual("s3cr3t pässword", decrypted);
		}
	}
}
