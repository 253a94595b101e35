/*
 * Exposes application facts through IApplicationService by reading them from ApplicationManager,
 * PingManager and the profile service on Kernel, and runs the two startup phases through Kernel's
 * console and auto-open services. Most properties read their source on every call, with nothing
 * cached here.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Daldevel.Mobile.Android;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class ApplicationService : IApplicationService, IService
    {
        public string ApplicationName
        {
            get
            {
                return ApplicationManager.ApplicationName;
            }
        }

        public IApplicationDescriptor Descriptor
        {
            get
            {
                return ApplicationManager.Descriptor;
            }
        }

        public bool Is64Bit
        {
            get
            {
                return ApplicationManager.Is64Bit;
            }
        }

        public bool IsInternetConnected
        {
            get
            {
                return PingManager.HasActiveInternetConnection;
            }
        }

        public bool IsProfileEnabled
        {
            get
            {
                return Kernel.ProfileService.IsEnabled;
            }
        }

        public bool IsRemoteDesktopManager
        {
            get
            {
                return ApplicationManager.IsRemoteDesktopManager;
            }
        }

        /// <summary>
        /// Returns an empty string, so callers showing it get no text.
        /// </summary>
        public string MemoryUsageText { get { return string.Empty; } }
        

        public string RunningSinceText
        {
            get
            {
                return ApplicationManager.RunningSinceText;
            }
        }

        public string ServiceName
        {
            get
            {
                // The name comes from SecretKeyFactory.a with argument 89; BackupService makes the
                // same call with 85, so each service passes its own argument.
                return Daldevel.RemoteDesktopManager.Javax.Crypto.SecretKeyFactory.a(89);
            }
        }

        public bool SupportAppleScript
        {
            get
            {
                // AppleScript support is reported as off unconditionally.
                return false;
            }
        }

        public string Version
        {
            get
            {
                return ApplicationManager.Version;
            }
        }

        public bool IsDVLSConsole
        {
            get { return ApplicationManager.IsDVLSConsole; }
        }

        /// <summary>
        /// Reads the command line (or the link) the application was started with; a result means that it is done.
        /// </summary>
        public int? InitializePhaseOne(string[] args)
        {
            // Returns the nullable value from ConsoleService.Run unchanged.
            return Kernel.ConsoleService.Run(args);
        }

        /// <summary>
        /// Once the data source is open, opens what the command line or the link asked for.
        /// </summary>
        public void InitializePhaseTwo(string[] args)
        {
            // The args parameter is not passed on; AutoOpenService.Process is called without
            // arguments.
            Kernel.AutoOpenService.Process();
        }

        public bool IsProfileLevel(ProfilerLevel level)
        {
            // The level check is left entirely to Kernel.ProfileService.
            return Kernel.ProfileService.IsProfilerLevel(level);
        }
    }
}
