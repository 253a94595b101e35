using System;

namespace Daldevel.Utils
{
    /// <summary>
    /// The system the application runs on.
    /// </summary>
    public static class SystemUtils
    {
        /// <summary>
        /// Whether the application runs in a remote desktop session (the session name given by Windows starts with "RDP-").
        /// </summary>
        public static bool IsRunningInTerminalServices
        {
            get
            {
                var sessionName = Environment.GetEnvironmentVariable("SESSIONNAME");
                return !string.IsNullOrEmpty(sessionName) && sessionName.StartsWith("RDP-", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Whether the system is a Windows server edition; a device never is.
        /// </summary>
        public static bool IsServer => false;

        public static bool RunningInX86 => !Environment.Is64BitProcess;

        public static string UserDomain => Environment.UserDomainName;
    }
}
