/*
 * Keeps a process-wide flag in a static field that any caller can read or overwrite. Opening a
 * cmdlet is not supported on this platform.
 */
using Microsoft.Win32;
using System;
using Daldevel.RemoteDesktopManager.Business;


namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PowerShellManager
    {
        public static bool IsPowerShell
        {
            get => isPowerShell;
            set => isPowerShell = value;
        }

        public static void OpenCmdLet()
        {
            // Always throws, so callers must not invoke this method here.
            throw new PlatformNotSupportedException();
        }

        #region Fields

        const string ModuleName = @"ModuleName";
        const string RegistryKey = @"SOFTWARE\Wow6432Node\Microsoft\PowerShell\1\PowerShellSnapIns\{0}";
        private static bool isPowerShell;

        #endregion Fields
    }
}
