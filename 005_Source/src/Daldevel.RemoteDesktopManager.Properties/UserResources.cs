namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class UserResources
    {
        // MySQL, {0}: database, {1}: user
        public static string AlterUserRemoveTlsOptionSsl
        {
            get { return "ALTER USER {1} REQUIRE SSL"; }
        }
    }
}
