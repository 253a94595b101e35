namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The settings of the Duo application the server is configured with, as the Duo login window calls the Duo API with.
    /// </summary>
    public static class DuoManager
    {
        public static string ApiHostname { get; private set; }

        public static string IntegrationKey { get; private set; }

        public static string SecretKey { get; private set; }

        public static void SetSettings(string integrationKey, string secretKey, string apiHostname)
        {
            IntegrationKey = integrationKey;
            SecretKey = secretKey;
            ApiHostname = apiHostname;
        }
    }
}
