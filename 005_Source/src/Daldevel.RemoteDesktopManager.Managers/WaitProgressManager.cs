using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Shows and hides the wait window of the user interface while a long operation runs.
    /// </summary>
    public static class WaitProgressManager
    {
        public static void HideWaitProgress()
        {
            UIService.HideWaitProgress();
        }

        public static void ShowWaitProgress(string message, bool canCancel)
        {
            UIService.ShowWaitProgress(message, canCancel);
        }
    }
}
