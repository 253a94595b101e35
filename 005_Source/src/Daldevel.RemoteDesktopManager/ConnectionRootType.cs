namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionRootType
    {
        None,
        RepositoryCredential,
        RepositoryDataEntry
    }
}
