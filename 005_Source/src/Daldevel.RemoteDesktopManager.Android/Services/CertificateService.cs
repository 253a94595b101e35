using System.Security.Cryptography.X509Certificates;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class CertificateService : ICertificateService
    {
        public string ServiceName => nameof(CertificateService);

        public byte[] DecryptData(byte[] data, X509Certificate2 certificate)
        {
            return null;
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
