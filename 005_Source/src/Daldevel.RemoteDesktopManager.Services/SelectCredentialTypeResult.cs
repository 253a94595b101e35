namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Answer of IUIService.SelectCredentialType.
    /// </summary>
    public class SelectCredentialTypeResult
    {
        public bool Canceled { get; set; }

        public CredentialResolverConnectionType CredentialType { get; set; }

        public string ConnectionSubType { get; set; }
    }
}
