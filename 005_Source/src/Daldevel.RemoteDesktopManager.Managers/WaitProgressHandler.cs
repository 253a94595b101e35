using System;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Shows the wait window for the time of a using block; with a time-out, the window is hidden when it elapses
    /// even if the block is still running.
    /// </summary>
    public sealed class WaitProgressHandler : IDisposable
    {
        private readonly object hideLock = new object();

        private bool hidden;

        private Timer timeoutTimer;

        public WaitProgressHandler(string message, bool canCancel)
        {
            WaitProgressManager.ShowWaitProgress(message, canCancel);
        }

        public WaitProgressHandler(string message, int timeout)
            : this(message, false)
        {
            this.timeoutTimer = new Timer(state => this.Hide(), null, timeout, Timeout.Infinite);
        }

        public void Dispose()
        {
            this.Hide();
        }

        private void Hide()
        {
            lock (this.hideLock)
            {
                if (this.hidden)
                {
                    return;
                }

                this.hidden = true;
                this.timeoutTimer?.Dispose();
                this.timeoutTimer = null;
            }

            WaitProgressManager.HideWaitProgress();
        }
    }
}
