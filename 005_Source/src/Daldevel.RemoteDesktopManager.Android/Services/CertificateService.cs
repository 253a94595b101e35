/*
 * Serves certificate lookups and RSA decryption. The two lookups pass only the configuration's
 * thumbprint to the static CertificateManager. Decryption happens here instead, using the private
 * key of a certificate the caller supplies, such as one returned by FindCertificate.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class CertificateService : ICertificateService
    {
        public string ServiceName => nameof(CertificateService);

        /// <summary>
        /// Decrypts what was encrypted with the certificate's public key (RSA, PKCS#1), with its private key.
        /// </summary>
        public byte[] DecryptData(byte[] data, X509Certificate2 certificate)
        {
            // The certificate must hold an RSA private key, and the key object is disposed after
            // the single Decrypt call.
            using (var rsa = certificate.GetRSAPrivateKey())
            {
                return rsa.Decrypt(data, RSAEncryptionPadding.Pkcs1);
            }
        }

        public X509Certificate2 FindCertificate(CertificateSecurityProviderConfiguration configuration)
        {
            return CertificateManager.FindCertificate(configuration.Thumbprint);
        }

        public bool IsValidateCertificate(CertificateSecurityProviderConfiguration configuration)
        {
            return CertificateManager.IsValidateCertificate(configuration.Thumbprint);
        }
    }
}
