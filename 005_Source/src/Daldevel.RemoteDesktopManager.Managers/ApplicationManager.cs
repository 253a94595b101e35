using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Shared;
using Daldevel.Utils;
using Environment = System.Environment;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Manages all Application related method and config
    /// </summary>
    public static partial class ApplicationManager
    {
        private static readonly DateTime startDateTime;
        private static bool inDesign;
        private static int initialHttpBrowserLinkerPort;
        private static bool initialSupportsAutomaticGraphicsSwitching;
        private static bool isClosing;

        static ApplicationManager()
        {
            startDateTime = DateTime.Now;
            InDesign = true;
        }

        

        /// <summary>
        /// Gets the application name
        /// </summary>
        public static string ApplicationName
        {
            get
            {
                return Descriptor.ApplicationName;
            }
        }
        /// <summary>
        /// Gets the application Version
        /// </summary>
        public static string ApplicationVersion
        {
            get
            {
                string packageName = Android.App.Application.Context.ApplicationInfo.PackageName;

                if (packageName == null)
                {
                    return null;
                }

                var packageManager = Android.App.Application.Context.PackageManager;

                if (packageManager != null)
                {
                    var info = packageManager.GetPackageInfo(Android.App.Application.Context.ApplicationInfo.PackageName, PackageInfoFlags.Activities);

                    if (info != null)
                    {
                        return info.VersionName;
                    }
                }

                return null;
            }
        }        

        /// <summary>
        /// Gets all possible supported connection types (classic and session toolbox).
        /// </summary>
        /// <value>
        /// The connection type descriptors.
        /// </value>
        public static IConnectionTypeDescriptor[] ConnectionTypeDescriptors
        {
            get
            {
                System.Collections.Generic.List<IConnectionTypeDescriptor> descriptors = new System.Collections.Generic.List<IConnectionTypeDescriptor>();
                descriptors.AddRange(ConnectionTypeManager.Descriptors);
                descriptors.AddRange(SessionToolTypeManager.Descriptors);
                descriptors.AddRange(CredentialTypeManager.Descriptors);
                return descriptors.ToArray();
            }
        }

        /// <summary>
        /// Gets the descriptor.
        /// </summary>
        /// <value>
        /// The descriptor.
        /// </value>
        public static ApplicationDescriptor Descriptor
        {
            get { return Services.Application.ActiveClient.ApplicationDescriptor; }
        }

        /// <summary>
        /// Gets if a alocated 32 or 64bit memory
        /// </summary>
        public static bool Is32Bit
        {
            get { return SystemUtils.RunningInX86; }
        }

        /// <summary>
        /// Gets if a alocated 32 or 64bit memory
        /// </summary>
        public static bool Is64Bit
        {
            get { return SystemUtils.RunningInX86 == false; }
        }

        public static bool IsAgent
        {
            get { return Descriptor.ApplicationType == Daldevel.RemoteDesktopManager.Shared.ApplicationType.Agent; }
        }

        public static bool IsDVLSConsole
        {
            get { return Descriptor.ApplicationType == ApplicationType.DVLSConsole; }
        }

        /// <summary>
        /// Gets if application is Closing
        /// </summary>
        public static bool IsClosing
        {
            get { return isClosing; }
            set { isClosing = value; }
        }

        /// <summary> 
        /// Gets a value indicating whether this instance is Mac.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is Mac; otherwise, <c>false</c>.
        /// </value>
        public static bool IsMac
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.MacOSX
                       || Environment.OSVersion.Platform == ((PlatformID)6)
                       || Environment.OSVersion.Platform == ((PlatformID)128);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is in hub to RDM importer mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is Hub Importer; otherwise, <c>false</c>.
        /// </value>
        public static bool IsHubImporter
        {
            get { return Descriptor.ApplicationType == Daldevel.RemoteDesktopManager.Shared.ApplicationType.HubImporter; }
        }

        public static bool IsRemoteDesktopManager
        {
            get { return Descriptor.ApplicationType == Daldevel.RemoteDesktopManager.Shared.ApplicationType.RemoteDesktopManager; }
        }

        /// <summary>
        /// Gets the memory usage text.
        /// </summary>
        /// <value>
        /// The memory usage text.
        /// </value>
        public static string MemoryUsageText
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the running since date.
        /// </summary>
        public static string RunningSinceText
        {
            get
            {
                return string.Format(UIResources.lblRunningSinceValue, FormatManager.FormatTimeSpan(DateTime.Now - StartDateTime));
            }
        }

        /// <summary>
        /// Gets the start date.
        /// </summary>
        public static DateTime StartDateTime
        {
            get { return startDateTime; }
        }

        /// <summary>
        /// Returns the current version.
        /// </summary>
        public static string Version
        {
            get { return SystemManager.AssemblyVersion; }
        }

        /// <summary>
        /// Exits the application.
        /// </summary>
        public static void Exit()
        {
        }

        /// <summary>
        /// Initializes the business manager.
        /// </summary>
        public static void InitializeBusinessManager()
        {
            // Update the Image Resources.
            ImageResources.SvgConverterService = new ImageManager.SvgConverterService();
        }
       
        /// <summary>
        /// Gets or sets a value indicating whether InDesign mode is on.
        /// </summary>
        public static bool InDesign
        {
            get { return inDesign; }
            internal set { inDesign = value; }
        }

        /// <summary>
        /// Gets or sets the initial HTTP browser linker port.
        /// </summary>
        public static int InitialHttpBrowserLinkerPort
        {
            get { return initialHttpBrowserLinkerPort; }
            set { initialHttpBrowserLinkerPort = value; }
        }

        /// <summary>
        /// Indicates if we can support switching to the IGP automatically on startup
        /// </summary>
        public static bool InitialSupportsAutomaticGraphicsSwitching
        {
            get { return initialSupportsAutomaticGraphicsSwitching; }
            set { initialSupportsAutomaticGraphicsSwitching = value; }
        }
    }
}
