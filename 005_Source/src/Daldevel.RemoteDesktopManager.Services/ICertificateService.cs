using System.Security.Cryptography.X509Certificates;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ICertificateService
    {
        byte[] DecryptData(byte[] data, X509Certificate2 certificate);

        X509Certificate2 FindCertificate(CertificateSecurityProviderConfiguration configuration);

        bool IsValidateCertificate(CertificateSecurityProviderConfiguration configuration);
    }
}
