// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// Why a server certificate could not be verified.
    /// </summary>
    public enum SslCertificateVerifyCode
    {
        NotAvailable,
        NameMismatch,
        Untrusted
    }
}
