/*
 * Initialize forwards to NotifyTrial, and neither method does anything beyond that call.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils.Android;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class TrayNotifierManager
    {
        public static void Initialize()
        {
            NotifyTrial();
        }

        public static void NotifyTrial()
        {

        }
    }
}
