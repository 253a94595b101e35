// Stand-in for the maker's native protocols library (not available).
using System.Security.Cryptography.X509Certificates;

namespace Daldevel.Protocols
{
    /// <summary>
    /// Asks the user whether to accept a server certificate that could not be verified.
    /// </summary>
    public delegate SslCertificateVerifyResponse SslCertificateVerifyEventHandler(object sender, SslCertificateVerifyCode code, X509Certificate certificate);
}
