namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The criteria of the search.
    /// </summary>
    public partial class MultiVaultSearchItemParameters
    {
        public MultiVaultSearchItemData[] Data { get; set; }
    }
}
