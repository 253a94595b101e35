using System;
using System.Diagnostics;
using System.Reflection;
using Android.Content;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Daldevel.Utils.Android;


namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SystemManager
    {
        #region Members

        /// <summary>
        /// Defaults to false and changes only through the IsDeveloperMode setter.
        /// </summary>
        static bool _isDeveloperMode = false;
        /// <summary>
        /// These are caches for the lazy properties below. Null means not computed yet, and
        /// string.Empty records that no value was found.
        /// </summary>
        private static string _assemblyCompany;
        private static string _assemblyCopyright;
        private static string _assemblyProduct;
        private static string _assemblyVersion;
        #endregion

        #region System

        /// <summary>
        /// Reads VersionName for the current package through GetPackageInfo with no flags. If the
        /// manager, the package name or the package info is null, it returns string.Empty.
        /// </summary>
        private static string GetAssemblyVersion()
        {
            Android.Content.PM.PackageManager manager = ApplicationUtils.GetApplicationContext().PackageManager;
            if (manager != null)
            {
                string packageName = Android.App.Application.Context.ApplicationInfo.PackageName;
                if (packageName != null)
                {
                    Android.Content.PM.PackageInfo packageInfo = ApplicationUtils.GetApplicationContext().PackageManager.GetPackageInfo(Android.App.Application.Context.ApplicationInfo.PackageName, 0);
                    if (packageInfo != null)
                    {
                        return packageInfo.VersionName;
                    }
                }
            }

            return String.Empty;
        }

        #endregion

        #region Public properties

        public static bool IsDeveloperMode { get { return _isDeveloperMode; } set { _isDeveloperMode = value; } }

        /// <summary>
        /// True only when SystemUtils.UserDomain equals "DEV" exactly, because string == is an
        /// ordinal, case-sensitive comparison.
        /// </summary>
        public static bool IsDevelopmentComputer { get { return SystemUtils.UserDomain == "DEV"; } }

        #region Assembly

        public static string AssemblyCompany
        {
            get
            {
                if (_assemblyCompany == null)
                {
                        // Looks only at attributes declared on the entry assembly itself (inherit
                        // false) and takes the first match. When there is none, string.Empty is
                        // cached so the reflection runs once.
                        object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                        if (attributes.Length == 0)
                        {
                            _assemblyCompany = string.Empty;
                        }
                        else
                        {
                            _assemblyCompany = ((AssemblyCompanyAttribute)attributes[0]).Company;
                        }


                }
                return _assemblyCompany;
            }
        }

        public static string AssemblyCopyright
        {
            get
            {
                if (_assemblyCopyright == null)
                {
                        object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                        if (attributes.Length == 0)
                        {
                            _assemblyCopyright = string.Empty;
                        }
                        else
                        {
                            _assemblyCopyright = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
                        }

                }
                return _assemblyCopyright;
            }
        }

        public static string AssemblyExecutingDirectory
        {
            get
            {
                // Derives the folder from AssemblyExecutingLocation, so "/app/bin/main.dll" gives
                // "/app/bin". An empty location returns string.Empty instead of being passed to
                // GetDirectoryName.
                string location = AssemblyExecutingLocation;
                if (string.IsNullOrEmpty(location))
                {
                    return string.Empty;
                }
                return System.IO.Path.GetDirectoryName(location);
            }
        }

        public static string AssemblyExecutingLocation
        {
            get
            {
                // Tries three sources in order, moving on only when the previous one is null or
                // empty: the executing assembly's Location, then FileManager.ExecutablePath, then
                // the entry assembly's Location. The result is not cached and is recomputed on
                // every read.
                string location = Assembly.GetExecutingAssembly().Location;
                if (string.IsNullOrEmpty(location))
                {
                    location = FileManager.ExecutablePath;
                }

                if (string.IsNullOrEmpty(location))
                {

                    location = Assembly.GetEntryAssembly().Location;
                }
                return location;
            }
        }

        public static string AssemblyProduct
        {
            get
            {
                if (_assemblyProduct == null)
                {
                        object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                        if (attributes.Length == 0)
                        {
                            _assemblyProduct = string.Empty;
                        }
                        else
                        {
                            _assemblyProduct = ((AssemblyProductAttribute)attributes[0]).Product;
                        }
                }
                return _assemblyProduct;
            }
        }

        public static string AssemblyVersion
        {
            get
            {
                if (_assemblyVersion == null)
                {
                    // A failed lookup returns string.Empty, which is cached like any other value.
                    // A null VersionName leaves the cache null, so the lookup runs again on the
                    // next read.
                    _assemblyVersion = GetAssemblyVersion();
                }
                return _assemblyVersion;
            }
        }
        #endregion

        public static string DotNetRunTime
        {
            // Returns the name of the folder that holds the core library, so a Location of
            // "/x/runtime/lib.dll" yields "runtime".
            get { return System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(typeof(object).Assembly.Location)); }
        }

        /// <summary>
        /// Inserts DotNetRunTime into the localized lblDotNetRunTimeLabel format string.
        /// </summary>
        public static string DotNetRunTimeLabel { get { return String.Format(Daldevel.RemoteDesktopManager.Properties.UIResources.lblDotNetRunTimeLabel, DotNetRunTime); } }
        
        
        private static Process _process;
        public static Process Process
        {
            get
            {
                if (_process == null)
                {
                    // Fetched on the first read and reused after that, so every caller shares one
                    // Process instance.
                    _process = Process.GetCurrentProcess();
                }
                return _process;
            }
        }

        public static string RunningArchitectureBit { get { return SystemUtils.RunningInX86 ? string.Empty : "(x86)"; } }
        #endregion

      
    }
}
