namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// An RDM Server data source, as created by the RDM Server service.
    /// </summary>
    public interface IRDMSConnectionDataSource
    {
        /// <summary>The vault (repository) the data source works in.</summary>
        string RepositoryID { get; set; }
    }
}
