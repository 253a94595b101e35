namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The name of the basic security provider (the entries encrypted with a key kept in the data source), under which a data source settings name it.
    /// </summary>
    public static class BasicSecurityProvider
    {
        public static string ProviderName => "Basic";
    }
}
