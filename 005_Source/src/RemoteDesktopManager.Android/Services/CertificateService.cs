/*
 * Holds a certificate's raw bytes and its password in encrypted form.
 */
namespace Services.Android
{
	public class CertificateItem
	{
		public byte[] CertificateData { get; set; }
		public string EncryptedPassword { get; set; }
	}
}
