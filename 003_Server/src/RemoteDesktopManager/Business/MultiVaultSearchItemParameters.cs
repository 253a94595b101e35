namespace Daldevel.RemoteDesktopManager.Business
{
    public class MultiVaultSearchItemParameters
    {
        public bool IncludePrivateVault { get; set; }
    }
}
