namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A source of connections, as handed to the security providers (implemented by <see cref="BaseConnectionDataSource"/>).
    /// </summary>
    public interface IConnectionDataSource
    {
    }
}
