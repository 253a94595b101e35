namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The name of the security provider that encrypts the entries with a password shared by the users, under which a data source settings name it.
    /// </summary>
    public static class SharedPasswordSecurityProvider
    {
        public static string ProviderName => "SharedPassword";
    }
}
