namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The name of the first version of the shared password security provider, under which a data source settings name it.
    /// </summary>
    public static class SharedPasswordSecurityProviderLegacy
    {
        public static string ProviderName => "SharedPasswordLegacy";
    }
}
