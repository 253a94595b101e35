// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// The user's answer when a server certificate can't be verified.
    /// </summary>
    public enum SslCertificateVerifyResponse
    {
        Reject = 0,
        Accept = 1
    }
}
