/*
 * Forwards a request to show the pack data source straight to UIService.ShowPackDataSource, adding
 * no logic of its own.
 */
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PackDataSourceManager
    {
        public static void ShowPackDataSource()
        {
            UIService.ShowPackDataSource();
        }
    }
}
