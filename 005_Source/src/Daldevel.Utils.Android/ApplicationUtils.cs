using System;
using System.IO;
using Android.Content;
using Android.Support.V4.App;

namespace Daldevel.Utils.Android
{
    /// <summary>
    /// The running application: its activity, its context, its version and the ID of its installation.
    /// </summary>
    public static class ApplicationUtils
    {
        private const string InstallIDFileName = "install.id";

        private static readonly object _lock = new object();
        private static readonly FragmentActivity _currentActivity = new FragmentActivity();

        /// <summary>
        /// The activity in the foreground.
        /// </summary>
        public static FragmentActivity CurrentActivity => _currentActivity;

        /// <summary>
        /// The ID of this installation: made on the first use and kept in the files of the application.
        /// </summary>
        public static string ApplicationInstallUniqueID
        {
            get
            {
                lock (_lock)
                {
                    var fileName = Path.Combine(global::Android.App.Application.Context.FilesDir.AbsolutePath, InstallIDFileName);
                    if (File.Exists(fileName) && Guid.TryParse(File.ReadAllText(fileName).Trim(), out var id))
                    {
                        return id.ToString();
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    var newID = Guid.NewGuid().ToString();
                    File.WriteAllText(fileName, newID);
                    return newID;
                }
            }
        }

        /// <summary>
        /// The version of the application package.
        /// </summary>
        public static string VersionName
        {
            get
            {
                var context = GetApplicationContext();
                return context.PackageManager?.GetPackageInfo(context.ApplicationInfo.PackageName, 0)?.VersionName ?? string.Empty;
            }
        }

        public static Context GetApplicationContext()
        {
            return global::Android.App.Application.Context;
        }

        /// <summary>
        /// Runs the action for the user interface; this host has no separate interface thread, so it runs now.
        /// </summary>
        /// <returns>False when the action failed.</returns>
        public static bool RunOnUIThreadNoActivity(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Daldevel.RemoteDesktopManager.Managers.LogManager.LogSilentError(e);
                return false;
            }
        }
    }
}
