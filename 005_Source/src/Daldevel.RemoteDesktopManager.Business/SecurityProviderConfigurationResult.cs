namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The configuration chosen for a new security provider, as stored in the data source settings.
    /// </summary>
    public class SecurityProviderConfigurationResult
    {
        public string Configuration { get; set; }

        /// <summary>The pass phrase of the provider, when it needs one (null when it is not known).</summary>
        public string Passphrase { get; set; }

        /// <summary>The name of the provider configured.</summary>
        public string SecurityProviderName { get; set; }
    }
}
