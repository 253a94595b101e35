namespace Daldevel.RemoteDesktopManager.Business
{
    public partial class MultiVaultSearchItemParameters
    {
        public bool IncludePrivateVault { get; set; }
    }
}
