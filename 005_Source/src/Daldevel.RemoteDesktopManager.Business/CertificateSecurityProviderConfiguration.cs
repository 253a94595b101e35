namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of the certificate security provider: which certificate encrypts the data.
    /// </summary>
    public class CertificateSecurityProviderConfiguration
    {
        public string Thumbprint { get; set; }
    }
}
