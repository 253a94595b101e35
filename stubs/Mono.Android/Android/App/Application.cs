// Stand-in for Mono.Android's Android.App.Application: the one running application of this host. Its package is
// the program that runs (the entry assembly), its private data under the user's local application data folder,
// created with the application as an install does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;
using Android.Net.Wifi;

namespace Android.App
{
	public class Application : Android.Content.Context
	{
		private static readonly Application current = new Application();

		private readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();

		private readonly List<Android.Content.Intent> startedActivities = new List<Android.Content.Intent>();

		public Application()
		{
			var entry = Assembly.GetEntryAssembly();
			var name = entry != null ? entry.GetName().Name : AppDomain.CurrentDomain.FriendlyName;
			Info = new ApplicationInfo(name, Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), name));
			Packages = new PackageManager(Info.PackageName, VersionOf(entry));
			AppResources = new Resources();
			// The package's data folder exists from the install on.
			Directory.CreateDirectory(Info.DataDir);
		}

		public static Android.Content.Context Context
		{
			get { return current; }
		}

		internal static Application Current
		{
			get { return current; }
		}

		internal ApplicationInfo Info { get; private set; }

		internal PackageManager Packages { get; private set; }

		internal Resources AppResources { get; private set; }

		/// <summary>The intents that started the application's own screens (which are the host's), the last one last.</summary>
		public static Android.Content.Intent[] StartedActivities
		{
			get
			{
				lock (current.startedActivities)
				{
					return current.startedActivities.ToArray();
				}
			}
		}

		internal void Hand(Android.Content.Intent intent)
		{
			lock (startedActivities)
			{
				startedActivities.Add(intent);
			}
		}

		internal Java.Lang.Object Service(string name)
		{
			lock (services)
			{
				if (!services.TryGetValue(name, out var service))
				{
					service = NewService(name);
					if (service != null)
						services[name] = service;
				}

				return service;
			}
		}

		private static Java.Lang.Object NewService(string name)
		{
			switch (name)
			{
				case ClipboardService:
					return new Android.Content.ClipboardManager();
				case ConnectivityService:
					return new ConnectivityManager();
				case WifiService:
					return new WifiManager();
				default:
					return null;
			}
		}

		private static string VersionOf(Assembly assembly)
		{
			if (assembly == null)
				return null;

			var informational = (AssemblyInformationalVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyInformationalVersionAttribute));
			return informational != null ? informational.InformationalVersion : assembly.GetName().Version.ToString();
		}
	}
}
