namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The configuration chosen for a new security provider, as stored in the data source settings.
    /// </summary>
    public class SecurityProviderConfigurationResult
    {
        public string Configuration { get; set; }
    }
}
