// Stand-in for Mono.Android's Android.Content.Context: every context of this host answers for the one running
// application (Android.App.Application): its package, folders, resources and system services.
using System;
using System.Diagnostics;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
	public abstract class Context
	{
		public const string ClipboardService = "clipboard";
		public const string ConnectivityService = "connectivity";
		public const string WifiService = "wifi";

		public Context ApplicationContext
		{
			get { return Application.Current; }
		}

		public ApplicationInfo ApplicationInfo
		{
			get { return Application.Current.Info; }
		}

		public Java.IO.File CacheDir
		{
			get { return PrivateDirectory("cache"); }
		}

		public Java.IO.File FilesDir
		{
			get { return PrivateDirectory("files"); }
		}

		public PackageManager PackageManager
		{
			get { return Application.Current.Packages; }
		}

		public Resources Resources
		{
			get { return Application.Current.AppResources; }
		}

		public Java.Lang.Object GetSystemService(string name)
		{
			return Application.Current.Service(name);
		}

		public void StartActivity(Intent intent)
		{
			var component = intent.ResolveActivity(PackageManager);
			if (component == null)
				throw new InvalidOperationException("No activity found to handle " + intent);

			// A screen of the application itself is the host's: it is handed the intent.
			if (component == intent.Component)
			{
				Application.Current.Hand(intent);
				return;
			}

			Process.Start(new ProcessStartInfo(component.ClassName, "\"" + intent.Data + "\"") { UseShellExecute = false });
		}

		/// <summary>No broadcast receiver runs in this host: the broadcast reaches no one.</summary>
		public void SendBroadcast(Intent intent)
		{
		}

		private Java.IO.File PrivateDirectory(string name)
		{
			var path = Path.Combine(ApplicationInfo.DataDir, name);
			Directory.CreateDirectory(path);
			return new Java.IO.File(path);
		}
	}
}
