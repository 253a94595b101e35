namespace Daldevel.RemoteDesktopManager
{
    public enum S3ProviderType
    {
        Amazon,
        CloudianHyperStore,
        WasabiHotCloudStorage,
        Offline
    }
}
