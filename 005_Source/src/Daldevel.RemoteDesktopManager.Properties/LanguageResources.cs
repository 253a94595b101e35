namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class LanguageResources
    {
        // MySQL, {0}: database, {1}: user
        public static string AlterUserRemoveTlsOptionAnyOrUnspecified
        {
            get { return "ALTER USER {1} REQUIRE NONE"; }
        }

        // MySQL, {0}: database, {1}: user
        public static string AlterUserRemoveTlsOptionX509
        {
            get { return "ALTER USER {1} REQUIRE X509"; }
        }
    }
}
