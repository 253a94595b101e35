/*
 * Adapts the static ConsoleManager to IConsoleService, and each member forwards to it unchanged.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ConsoleService : IConsoleService
    {
        public string ServiceName => "ConsoleService";

        public void Reset()
        {
            ConsoleManager.Reset();
        }

        /// <summary>
        /// The nullable result is whatever ProcessArguments returns, passed through as is.
        /// </summary>
        public int? Run(string[] args)
        {
            return ConsoleManager.ProcessArguments(args);
        }
    }
}
