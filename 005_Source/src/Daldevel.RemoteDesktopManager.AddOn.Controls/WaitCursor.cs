using System;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.AddOn.Controls
{
    /// <summary>
    /// Shows that the application is busy while it lives: the wait progress of the user interface is shown when it is
    /// made and hidden when it is disposed.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private bool disposed;

        public WaitCursor()
        {
            UIService.ShowWaitProgress(string.Empty);
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            UIService.HideWaitProgress();
        }
    }
}
