namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A database data source whose schema the database updater upgrades (implemented by DatabaseConnectionDataSource).
    /// </summary>
    public interface IDatabaseUpdater
    {
    }
}
