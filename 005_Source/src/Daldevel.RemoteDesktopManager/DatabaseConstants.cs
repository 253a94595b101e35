namespace Daldevel.RemoteDesktopManager
{
    public static class DatabaseConstants
    {
        public const string MASTER_CATALOG_NAME = "master";

        public const string VaultConnectionExcludedColName = "VaultConnectionExcluded";
    }
}
