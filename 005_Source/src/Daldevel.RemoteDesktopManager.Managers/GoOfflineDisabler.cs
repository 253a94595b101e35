using System;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Keeps the application from going offline for the time of a using block (a connection test must fail rather
    /// than switch to the offline copy).
    /// </summary>
    public sealed class GoOfflineDisabler : IDisposable
    {
        private static int activeCount;

        private bool disposed;

        public GoOfflineDisabler()
        {
            Interlocked.Increment(ref activeCount);
        }

        /// <summary>
        /// Whether a disabler is alive.
        /// </summary>
        public static bool IsActive => Volatile.Read(ref activeCount) > 0;

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;
            Interlocked.Decrement(ref activeCount);
        }
    }
}
