using System;
using System.Threading;
using System.Threading.Tasks;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Runs work now, later or in the background. Marshalling to the user interface thread belongs to the host:
    /// here the work runs on the calling thread when the caller waits for it.
    /// </summary>
    public static class ThreadManager
    {
        /// <summary>
        /// The thread that may show prompts; the thread that first used the manager.
        /// </summary>
        private static readonly int _promptThreadID = Thread.CurrentThread.ManagedThreadId;

        public static bool CanPromptFromCurrentThread => Thread.CurrentThread.ManagedThreadId == _promptThreadID;

        public static void ExecuteInBackground(Action action)
        {
            Task.Run(() => Run(action));
        }

        /// <summary>
        /// Runs the work item in the background; it is given no state.
        /// </summary>
        public static void ExecuteInBackground(WaitCallback callback)
        {
            ExecuteInBackground(() => callback(null));
        }

        /// <summary>
        /// Runs the action for the user interface, on the calling thread: the callers read what it sets right after.
        /// When <paramref name="throwOnError"/> is false an error is logged, as background work's are, instead of thrown.
        /// </summary>
        public static void Invoke(Action action, bool throwOnError = true)
        {
            if (throwOnError)
            {
                action();
            }
            else
            {
                Run(action);
            }
        }

        /// <summary>
        /// Runs the action in the background after the delay (milliseconds).
        /// </summary>
        public static void Push(Action action, int delay = 0)
        {
            Task.Delay(Math.Max(0, delay)).ContinueWith(t => Run(action));
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
            }
        }
    }
}
