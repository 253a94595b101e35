using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The machine and the user running the application.
    /// </summary>
    public static class EnvironmentUtils
    {
        public static string MachineName => Environment.MachineName;

        public static string NewLine => Environment.NewLine;

        public static string UserName => Environment.UserName;
    }
}
