namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The name of the security provider that encrypts the entries with a certificate, under which a data source settings name it.
    /// </summary>
    public static class CertificateSecurityProvider
    {
        public static string ProviderName => "Certificate";
    }
}
