namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The settings of the vault.
    /// </summary>
    public partial class RepositoryEntity
    {
        public RepositorySettings RepositorySettings { get; set; }
    }
}
