/*
 * Manages client certificates that are stored inside the application's options as encrypted PFX
 * blobs, and a text file of trusted host certificates. Installing, listing, finding and removing
 * certificates all go through OptionManager.Options.InstalledCertificates: each item's password is
 * decrypted with the fixed key from getMachineString, and its data is then imported. Host trust
 * works on lines of the form host:port:public-key-hex, built by getHostCertHashString, which
 * IsCertificateTrusted looks up and TrustCertificate appends. The remaining helpers build
 * user-facing certificate text, export a PFX, map a key-size enum to bits and check distinguished
 * names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Services.Android;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class CertificateManager
	{
		/// <summary>
		/// Re-imports every stored item on each call by way of GetCertificates, then returns the
		/// first certificate whose thumbprint is string-equal to the argument, or null. The
		/// comparison is case-sensitive.
		/// </summary>
		public static X509Certificate2 FindCertificate(string thumbprint)
		{
			// GetCertificates returns X509Certificate2[], and array covariance lets it be held
			// here as X509Certificate[], so the cast below always succeeds.
			X509Certificate[] certificates = CertificateManager.GetCertificates(false);
			for (int i = 0; i < certificates.Length; i++)
			{
				X509Certificate2 x509Certificate = (X509Certificate2)certificates[i];
				if (x509Certificate.Thumbprint == thumbprint)
				{
					return x509Certificate;
				}
			}
			return null;
		}

		public static string GenerateSSLCertificateCannotBeVerifiedString(X509Certificate certificate, bool showDetails)
		{
			string text = string.Empty;
			// Wrapping the certificate in X509Certificate2 gives access to GetNameInfo, which the
			// base class lacks.
			X509Certificate2 x509Certificate = new X509Certificate2(certificate);
			// The resource format receives the subject's simple name and the application name.
			text += string.Format(MsgResources.TheIdentityOfXCanNotBeVerifiedByZ, x509Certificate.GetNameInfo(X509NameType.SimpleName, false), Kernel.ApplicationService.ApplicationName);
			text = string.Concat(text, Environment.NewLine, Environment.NewLine);
			if (showDetails)
			{
				text += CertificateManager.GenerateX509CertificateInformationString(x509Certificate);
			}
			return text;
		}

		public static string GenerateX509CertificateInformationString(X509Certificate2 certificate2)
		{
			// Builds a plain-text report: a summary of subject, issuer and expiry, then bracketed
			// sections with the full subject and issuer DNs, the version, validity dates,
			// thumbprint, serial number, key algorithm name, key bytes as hex, the DER size in
			// bytes, and finally the framework's own ToString dump.
			return string.Concat(new string[]
			{
				string.Empty,
				string.Format("Subject: {0}" + Environment.NewLine, certificate2.GetNameInfo(X509NameType.SimpleName, false)),
				string.Format("Issuer: {0}" + Environment.NewLine, certificate2.GetNameInfo(X509NameType.SimpleName, true)),
				string.Format("Valid Until: {0}" + Environment.NewLine, certificate2.GetExpirationDateString()),
				Environment.NewLine,
				Environment.NewLine,
				"[Subject]",
				Environment.NewLine,
				"  ",
				Environment.NewLine,
				certificate2.Subject,
				Environment.NewLine,
				Environment.NewLine,
				"[Issuer]",
				Environment.NewLine,
				"  ",
				Environment.NewLine,
				certificate2.Issuer,
				Environment.NewLine,
				Environment.NewLine,
				"[Properties]",
				Environment.NewLine,
				"  ",
				Environment.NewLine,
				certificate2.Version.ToString(),
				Environment.NewLine,
				Environment.NewLine,
				string.Format("  " + "Valid From: {0}" + Environment.NewLine, certificate2.NotBefore),
				string.Format("  " + "Valid To: {0}" + Environment.NewLine, certificate2.NotAfter),
				Environment.NewLine,
				"[Other certificate info]",
				Environment.NewLine,
				"  ",
				"Thumbprint/SHA1 Hash: ",
				Environment.NewLine,
				certificate2.Thumbprint,
				Environment.NewLine,
				Environment.NewLine,
				"  ",
				"PubKey: ",
				Environment.NewLine,
				"  ",
				Environment.NewLine,
				certificate2.SerialNumber,
				Environment.NewLine,
				Environment.NewLine,
				"  ",
				"PubKey: ",
				Environment.NewLine,
				"  ",
				Environment.NewLine,
				certificate2.PublicKey.Oid.FriendlyName,
				Environment.NewLine,
				Environment.NewLine,
				"  ",
				"PubKey Bytes: ",
				Environment.NewLine,
				"  ",
				Environment.NewLine,
				certificate2.PublicKey.EncodedKeyValue.Format(false),
				Environment.NewLine,
				Environment.NewLine,
				"  ",
				"Size: ",
				Environment.NewLine,
				"  ",
				Environment.NewLine,
				certificate2.RawData.Length.ToString(),
				Environment.NewLine,
				Environment.NewLine,
				"  ",
				"Public Key: ",
				Environment.NewLine,
				"  ",
				Environment.NewLine
			}) + certificate2.ToString() + Environment.NewLine;
		}

		public static X509Certificate2[] GetCertificates(bool removeInvalidCertificates = false)
		{
			List<X509Certificate2> list = new List<X509Certificate2>();
			List<CertificateItem> list2 = new List<CertificateItem>();
			// Each stored item is decrypted and imported on its own, so one damaged item does not
			// stop the others from loading.
			foreach (CertificateItem certificateItem in OptionManager.Options.InstalledCertificates)
			{
				try
				{
					string password = EncryptionManager.DecryptBasic(certificateItem.EncryptedPassword, CertificateManager.getMachineString());
					X509Certificate2Collection x509Certificate2Collection = new X509Certificate2Collection();
					// DefaultKeySet is used here because the certificates are only read, while
					// install and uninstall import with persisted machine keys.
					x509Certificate2Collection.Import(certificateItem.CertificateData, password, X509KeyStorageFlags.DefaultKeySet);
					foreach (X509Certificate2 item in x509Certificate2Collection)
					{
						list.Add(item);
					}
				}
				catch (Exception exception)
				{
					LogManager.LogError(exception);
					if (removeInvalidCertificates)
					{
						// Failed items are only collected here, because removing them from the
						// collection inside this foreach would invalidate the enumerator.
						list2.Add(certificateItem);
					}
				}
			}
			// Cleanup happens only when the caller asks for it. For example, if two items fail,
			// the user sees a message with the count 2, both are removed, and the options are
			// saved once.
			if (removeInvalidCertificates && list2.Count != 0)
			{
				Kernel.UIService.ShowErrorMessage(string.Format(MsgResources.XCertificatesCouldNotBeRecoveredAndHaveBeenRemoved, list2.Count), false);
				foreach (CertificateItem item2 in list2)
				{
					OptionManager.Options.InstalledCertificates.Remove(item2);
				}
				OptionManager.SaveOptions(false);
			}
			return list.ToArray();
		}

		public static bool IsCertificateTrusted(string host, string port, X509Certificate certificate, string knownHostFilPath)
		{
			// A missing known-hosts file means nothing is trusted yet, which is why
			// TrustCertificate falls through to appending.
			if (String.IsNullOrEmpty(host) || String.IsNullOrEmpty(port) || certificate == null || String.IsNullOrEmpty(knownHostFilPath) || !File.Exists(knownHostFilPath))
			{
				return false;
			}
			var certHashLine = getHostCertHashString(host, port, certificate);
			if (certHashLine == null)
			{
				return false;
			}
			try
			{
				using (StreamReader streamReader = File.OpenText(knownHostFilPath))
				{
					string line = string.Empty;
					while ((line = streamReader.ReadLine()) != null)
					{
						// Only an exact whole-line match counts. For host "srv" and port "3389",
						// the line must be "srv:3389:" followed by the key hex, with no extra
						// spaces and the same case.
						if (line == certHashLine)
						{
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
			}
			return false;
		}

		public static void TrustCertificate(string host, string port, X509Certificate certificate, string knownHostFilePath, bool skipCertificateValidation)
		{
			if (String.IsNullOrEmpty(host) || String.IsNullOrEmpty(port) || certificate == null || String.IsNullOrEmpty(knownHostFilePath))
			{
				return;
			}
			// When skipCertificateValidation is true, the line is appended without a lookup, even
			// if it is already in the file.
			if (skipCertificateValidation || (!CertificateManager.IsCertificateTrusted(host, port, certificate, knownHostFilePath)))
			{
				var certHashLine = getHostCertHashString(host, port, certificate);
				if (certHashLine == null)
				{
					return;
				}
				try
				{
					// File.AppendText creates the file if it does not exist, so the first trust
					// decision also creates the known-hosts file.
					using (StreamWriter streamWriter = File.AppendText(knownHostFilePath))
					{
						streamWriter.WriteLine(certHashLine);
					}
				}
				catch (Exception ex)
				{
					LogManager.LogError(ex);
				}
			}
		}

		public static bool UninstallCertificate(string thumbprint)
		{
			bool result;
			try
			{
				List<CertificateItem> list = new List<CertificateItem>();
				// If any stored item fails to decrypt or import, the exception leaves this loop
				// before anything is removed, and the method returns false.
				foreach (CertificateItem certificateItem in OptionManager.Options.InstalledCertificates)
				{
					string password = EncryptionManager.DecryptBasic(certificateItem.EncryptedPassword, CertificateManager.getMachineString());
					X509Certificate2Collection x509Certificate2Collection = new X509Certificate2Collection();
					x509Certificate2Collection.Import(certificateItem.CertificateData, password, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
					foreach (X509Certificate2 x509Certificate in x509Certificate2Collection)
					{
						if (x509Certificate.Thumbprint == thumbprint)
						{
							list.Add(certificateItem);
							// One matching certificate in an item's collection is enough to mark
							// the whole item, and the rest of that collection is skipped.
							break;
						}
					}
				}
				if (list.Count != 0)
				{
					foreach (CertificateItem key in list)
					{
						OptionManager.Options.InstalledCertificates.Remove(key);
					}
					OptionManager.SaveOptions(false);
				}
				// The method returns true even when no item matched the thumbprint.
				result = true;
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
				result = false;
			}
			return result;
		}

		private static string getHostCertHashString(string host, string port, X509Certificate cert)
		{
			string result;
			try
			{
				// GetPublicKeyString returns the key as hex, so the same host, port and key always
				// produce the same line.
				result = string.Format("{0}:{1}:{2}", host, port, cert.GetPublicKeyString());
			}
			catch (Exception exception)
			{
				LogManager.LogError(exception);
				result = null;
			}
			return result;
		}

		/// <summary>
		/// This constant is the key for both EncryptBasic and DecryptBasic. Passwords that are
		/// already stored decrypt only while it stays the same.
		/// </summary>
		private static string getMachineString()
		{
			return "E1C2CBF8-EE87-4B9C-9926-A62A8FADC758";
		}

		public static bool InstallCertificate(string path)
		{
			bool result;
			try
			{
				string password = Kernel.UIService.ShowTextFieldSheetAlert(UIResources.lblPassword, string.Empty, (string p) => true, string.Empty, true);
				// A null result is treated as the user cancelling the prompt and returns false. An
				// empty string is still accepted as a password.
				if (password == null)
				{
					result = false;
				}
				else
				{
					X509Certificate2Collection x509Certificate2Collection = new X509Certificate2Collection();
					x509Certificate2Collection.Import(File.ReadAllBytes(path), password, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
					// A file holding no certificates counts as success, and the options are left
					// unsaved.
					if (x509Certificate2Collection.Count == 0)
					{
						result = true;
					}
					else
					{
						foreach (X509Certificate2 x509Certificate in x509Certificate2Collection)
						{
							// Only certificates with a private key that are not already installed
							// (matched by thumbprint) are added. The password is stored encrypted
							// with the machine key.
							if (x509Certificate.HasPrivateKey && CertificateManager.FindCertificate(x509Certificate.Thumbprint) == null)
							{
								CertificateItem certificateItem = new CertificateItem();
								certificateItem.EncryptedPassword = EncryptionManager.EncryptBasic(password, CertificateManager.getMachineString());
								certificateItem.CertificateData = x509Certificate2Collection.Export(X509ContentType.Pfx, password);
								OptionManager.Options.InstalledCertificates.Add(certificateItem);
							}
						}
						// Options are saved once after the loop, even if every certificate was
						// skipped.
						OptionManager.SaveOptions(false);
						result = true;
					}
				}
			}
			catch (Exception exception)
			{
				LogManager.LogError(exception);
				result = false;
			}
			return result;
		}

		public static bool IsCertificateHasPrivateKey(string thumbprint)
		{
			if (String.IsNullOrEmpty(thumbprint) || String.IsNullOrEmpty(thumbprint))
			{
				return false;
			}
			var certificate2 = CertificateManager.FindCertificate(thumbprint);
			if (certificate2 == null)
			{
				return false;
			}
			// The result depends on the certificate as it was re-imported from storage, so an item
			// that fails to decrypt reports false.
			return certificate2.HasPrivateKey;
		}

		public static bool IsValidateCertificate(string thumbprint)
		{
			// A thumbprint is valid here only if a stored certificate with that thumbprint can
			// currently be decrypted and imported.
			if ((String.IsNullOrEmpty(thumbprint) || String.IsNullOrEmpty(thumbprint)) || CertificateManager.FindCertificate(thumbprint) == null)
			{
				return false;
			}
			return true;
		}

		public static int KeySizeToInt(CertificateKeySize value)
		{
			switch (value)
			{
			case CertificateKeySize._512:
				return 512;
			case CertificateKeySize._768:
				return 768;
			case CertificateKeySize._1024:
				return 1024;
			case CertificateKeySize._2048:
				return 2048;
			case CertificateKeySize._4096:
				return 4096;
			case CertificateKeySize._8192:
				return 8192;
			}
			// Any enum value not listed above, including undefined ones, maps to 16384 bits.
			return 16384;
		}

		public static void SaveToPfx(X509Certificate2 certificate, string fileName, string password)
		{
			if (String.IsNullOrEmpty(fileName) || certificate == null)
			{
				return;
			}
			// An empty password is turned into null so that Export is called with no password
			// instead of an empty one.
			if (password == string.Empty)
			{
				password = null;
			}
			// File.Create overwrites an existing file at the same path.
			using (Stream stream = File.Create(fileName))
			{
				byte[] array = certificate.Export(X509ContentType.Pfx, password);
				stream.Write(array, 0, array.Length);
				stream.Close();
			}
		}

		public static bool ValidateDN(string distinguishedName)
		{
			bool result;
			try
			{
				// The X500DistinguishedName constructor throws on a malformed or null name. Its
				// message is shown to the user, and the method then returns false.
				new X500DistinguishedName(distinguishedName);
				result = true;
			}
			catch (Exception ex)
			{
				Kernel.UIService.ShowValidationMessage(ex.Message);
				result = false;
			}
			return result;
		}
	}
}
