namespace Daldevel.RemoteDesktopManager
{
    public enum AllConnectionView
    {
        Recent = 0,
        ThisFolder = 1,
        List = 2,
        CollectionAndFolders = 3,
        Favorites = 4,
        Group = 5
    }
}
