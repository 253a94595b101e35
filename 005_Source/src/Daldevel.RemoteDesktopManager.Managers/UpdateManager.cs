using System;
using System.Net;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Checks whether a newer version of the application is published.
    /// </summary>
    public static class UpdateManager
    {
        /// <summary>
        /// The address of the text that holds the number of the latest version. None by default: the application
        /// store of the device updates the application.
        /// </summary>
        public static string UpdateVersionUrl { get; set; }

        public static bool NewVersionFound { get; private set; }

        public static void CheckForUpdate()
        {
            NewVersionFound = false;
            if (OptionManager.Options.DisableAutoUpdate || string.IsNullOrEmpty(UpdateVersionUrl))
            {
                return;
            }

            try
            {
                using (var client = new WebClient())
                {
                    ProxyManager.ApplyProxy(client);
                    var latest = client.DownloadString(UpdateVersionUrl).Trim();
                    NewVersionFound = latest != OptionManager.Options.CheckForUpdateVersionToSkip
                        && new Version(latest) > new Version(ApplicationManager.Version);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }
        }
    }
}
