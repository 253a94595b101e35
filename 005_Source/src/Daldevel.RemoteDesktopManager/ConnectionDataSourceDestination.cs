namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionDataSourceDestination
    {
        Default,
        Current,
        CurrentDataSourceOrPrivate,
        DataSource,
        Private,
        AllPrivateFolder
    }
}
