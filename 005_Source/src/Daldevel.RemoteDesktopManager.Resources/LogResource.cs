namespace Daldevel.RemoteDesktopManager.Resources
{
    /// <summary>
    /// Profiling keys of the option loading.
    /// </summary>
    public static class LogResource
    {
        public static string LoadOptionDetailAdditionals
        {
            get { return "LoadOption.Additionals"; }
        }

        public static string LoadOptionDetailDebugPreferences
        {
            get { return "LoadOption.Additionals.DebugPreferences"; }
        }

        public static string LoadOptionDetailStorageRDMS
        {
            get { return "LoadOption.Storage.RDMS"; }
        }

        public static string LoadOptionDetailStorageUI
        {
            get { return "LoadOption.Storage.UI"; }
        }
    }
}
