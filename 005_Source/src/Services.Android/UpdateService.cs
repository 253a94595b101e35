/*
 * Forwards update checks to UpdateManager and reports its NewVersionFound flag.
 * AfterCheckForUpdate has an empty body here, so its arguments have no effect.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class UpdateService : IUpdateService
    {
        public bool NewVersionFound => UpdateManager.NewVersionFound;

        public string ServiceName => "Update Service";

        public void AfterCheckForUpdate(bool silent, bool moreDownload)
        {
        }

        public void CheckForUpdate()
        {
            UpdateManager.CheckForUpdate();
        }
    }
}
