/*
 * Holds the client's shared session state and the encryption of login passwords. The server public
 * key is fetched once, on first use, and cached. When that key exists, the password is
 * AES-encrypted with the current or a newly generated session key, and that session key is
 * RSA-encrypted with the server key. Without a server key, the password is TripleDES-encrypted
 * with a fixed derived key instead. A profiler header can be added to outgoing requests, and
 * two-factor settings fields are decrypted in place.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models;
using Daldevel.Utils;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient : RestClient
	{
		public bool ProfilerEnabled { get; set; }

		public PublicKey ServerPublicKey
		{
			get
			{
				// The first read calls GetServerInformation and sets the flag whether or not a key
				// came back, so a null key is cached as well and later reads make no request. If
				// that call throws, the flag stays false and the next read tries again.
				if (!hasRequestedServerinformation)
				{
					InfoDataEntity<WebServerInfo> wsI = GetServerInformation();

					hasRequestedServerinformation = true;
					serverPublicKey = wsI != null && wsI.Data != null ? wsI.Data.PublicKey : null;
				}

				return serverPublicKey;
			}
		}

		public bool UserCanceled { get; set; }

		/// <summary>
		/// Adds a "profiler: true" header only when ProfilerEnabled is set; a null request is left
		/// alone.
		/// </summary>
		protected override void SetRequestHeaders(HttpWebRequest request)
		{
			if (request == null) { return; }
			if (!ProfilerEnabled) { return; }

			request.Headers.Add("profiler", "true");
		}

		/// <summary>
		/// Fixed string whose ASCII bytes are MD5-hashed to form the TripleDES key in the fallback
		/// branch.
		/// </summary>
		private static string Key()
		{
			return "LEGACY_PASSWORD_KEY_PLACEHOLDER";
		}

		private bool hasRequestedServerinformation;

		private PublicKey serverPublicKey;

		public RDMSWebClient(string baseAddress)
			: base(baseAddress)
		{
		}

		/// <summary>
		/// Overwrites the four fields in place with their session-decrypted values, so the entity
		/// must be non-null.
		/// </summary>
		private void DecryptSensitiveData(DuoSettingsEntity encryptedDuoSettings)
		{
			encryptedDuoSettings.IntegrationKey = this.SessionDecrypt(encryptedDuoSettings.IntegrationKey);
			encryptedDuoSettings.SecretKey = this.SessionDecrypt(encryptedDuoSettings.SecretKey);
			encryptedDuoSettings.ApiHostname = this.SessionDecrypt(encryptedDuoSettings.ApiHostname);
			encryptedDuoSettings.DuoUsername = this.SessionDecrypt(encryptedDuoSettings.DuoUsername);
		}

		private string EncryptPassword(string password, byte[] currentSessionKey)
		{
			// A null, empty or whitespace password yields null instead of ciphertext.
			if (string.IsNullOrWhiteSpace(password)) { return null; }

			return (StringUtils.ByteArrayToHexString(EncryptionUtils.AesWithIVEncrypt(Encoding.UTF8.GetBytes(password), currentSessionKey)));
		}

		private byte[] EncryptPassword(LoginParameters parameters)
		{
			// Starts from the current session key; a new key is generated only when that key is
			// null or empty.
			byte[] newSessionKey = SessionKey;

			// Reading ServerPublicKey here also fills serverPublicKey, which the RSA block below
			// reads directly, so this check must run first.
			if (ServerPublicKey != null)
			{
				if (ArrayUtils.IsNullOrEmpty(newSessionKey))
				{
					using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
					{
						// GenerateKey uses the provider's default 256-bit size, which gives a
						// 32-byte key.
						aes.GenerateKey();
						newSessionKey = aes.Key;
					}
				}

				parameters.SafePassword = this.EncryptPassword(parameters.Password, newSessionKey);
				parameters.Password = null;

				using (RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider())
				{
					var publicKeyInfo = new RSAParameters();
					publicKeyInfo.Exponent = StringUtils.HexStringToByteArray(serverPublicKey.Exponent);
					publicKeyInfo.Modulus = StringUtils.HexStringToByteArray(serverPublicKey.Modulus);
					rsaProvider.ImportParameters(publicKeyInfo);
					// The session key is sent as hex text, not raw bytes. Its 32 bytes become 64
					// hex characters, and their ASCII bytes are RSA-encrypted with PKCS#1 v1.5
					// padding (false selects it over OAEP). The result is hex-encoded into
					// SafeSessionKey.
					string str = StringUtils.ByteArrayToHexString(newSessionKey);
					byte[] dataToEncrypt = System.Text.Encoding.ASCII.GetBytes(str);
					parameters.SafeSessionKey = StringUtils.ByteArrayToHexString(rsaProvider.Encrypt(dataToEncrypt, false));
				}
			}
			else
			{
				// Without a server key, a null or empty password is copied as is and no key is
				// returned.
				if (string.IsNullOrEmpty(parameters.Password))
				{
					parameters.SafePassword = parameters.Password;
					return null;
				}

				try
				{
					TripleDESCryptoServiceProvider aesProvider = new TripleDESCryptoServiceProvider();
					// MD5 yields 16 bytes, so TripleDES runs in its two-key form; the cipher uses
					// ECB with default padding, and the output is Base64-encoded.
					byte[] TDESKey = new MD5CryptoServiceProvider().ComputeHash(ASCIIEncoding.ASCII.GetBytes(Key()));
					aesProvider.Key = TDESKey;
					aesProvider.Mode = CipherMode.ECB;

					// Convert the data string to byte array using UTF8 encoding
					byte[] Data = Encoding.UTF8.GetBytes(parameters.Password);

					// Encrypt data
					parameters.SafePassword = Convert.ToBase64String(aesProvider.CreateEncryptor().TransformFinalBlock(Data, 0, Data.Length));
					parameters.Password = null;
				}
				catch (Exception)
				{
					// If encryption throws, null is returned and Password and SafePassword keep
					// their earlier values.
					return null;
				}
			}

			return newSessionKey;
		}
	}
}
