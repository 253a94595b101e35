namespace Daldevel.RemoteDesktopManager
{
    public enum AddonConnectionType
    {
        AMMYY,
        AnyDesk,
        ANYDESK,
        AzureStorageExplorer,
        AZURESTORAGE,
        ATWorkCloud,
        AtlassianBamboo,
        GoogleDrive,
        PluginExample
    }
}
