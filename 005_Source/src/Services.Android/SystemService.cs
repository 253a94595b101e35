/*
 * Reports platform facts for Android. Most values come from SystemManager, and the brand-dependent
 * flags and the OS text come from Android's Build properties, read on each access.
 */
using Android.Graphics;
using Android.Webkit;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using System;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class SystemService : ISystemService
    {
        public string AssemblyCompany => SystemManager.AssemblyCompany;

        public string AssemblyVersion => SystemManager.AssemblyVersion;

        public string DotNetRunTime => SystemManager.DotNetRunTime;

        /// <summary>
        /// The brand is compared case-insensitively under the current culture, so "Amazon" and
        /// "AMAZON" both match.
        /// </summary>
        public bool IsAmazonDevice => Build.Brand.Equals("amazon", StringComparison.CurrentCultureIgnoreCase);

        public bool IsDevelopmentComputer => SystemManager.IsDevelopmentComputer;

        /// <summary>
        /// Always true on this platform.
        /// </summary>
        public bool IsSupportedOS => true;

        /// <summary>
        /// Uses the same brand test as IsAmazonDevice, so the full-screen terminal is reported only
        /// on that brand.
        /// </summary>
        public bool IsTerminalFullScreenSupported => Build.Brand.Equals("amazon", StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// The exact negation of IsAmazonDevice, so exactly one of the two touch and full-screen
        /// flags is true on any device.
        /// </summary>
        public bool IsThreeFingerTouchSupported => (IsAmazonDevice == false);

        /// <summary>
        /// Formats brand, model and release as one line. For example, brand "acme", model "X1" and
        /// release "13" give "Android: acme - X1 (13)".
        /// </summary>
        public string OSInfo => string.Format("Android: {0} - {1} ({2})", Build.Brand, Build.Model, Build.VERSION.Release, Build.VERSION.Sdk);

        public Process Process => SystemManager.Process;

        public string RunningArchitectureBit => SystemManager.RunningArchitectureBit;

        public string ServiceName => "System Service";
    }
}
