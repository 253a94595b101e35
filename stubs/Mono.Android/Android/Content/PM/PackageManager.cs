// Stand-in for Mono.Android's Android.Content.PM.PackageManager. The one installed package is the running
// application, whose screens (named by the intent's component) are the host's; a VIEW intent on a web address is
// handled by the machine's URL opener (xdg-open or open on the PATH).
using System;
using System.IO;
using System.Linq;

namespace Android.Content.PM
{
	public class PackageManager
	{
		private readonly string packageName;
		private readonly string versionName;

		internal PackageManager(string packageName, string versionName)
		{
			this.packageName = packageName;
			this.versionName = versionName;
		}

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			return packageName == this.packageName ? new PackageInfo(versionName) : null;
		}

		internal ComponentName ResolveActivity(Intent intent)
		{
			if (intent.Component != null)
				return intent.Component.PackageName == packageName ? intent.Component : null;

			var uri = intent.Data == null ? null : intent.Data.ToString();
			if (intent.Action != Intent.ActionView || uri == null
				|| !(uri.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || uri.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
				return null;

			var folders = (System.Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator);
			var opener = new[] { "xdg-open", "open" }
				.SelectMany(name => folders.Where(folder => folder.Length > 0).Select(folder => Path.Combine(folder, name)))
				.FirstOrDefault(File.Exists);
			return opener == null ? null : new ComponentName(Path.GetFileName(opener), opener);
		}
	}
}
