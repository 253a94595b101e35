// Stand-in for Mono.Android's Android.Content.PM.PackageInfo.
namespace Android.Content.PM
{
	public class PackageInfo
	{
		internal PackageInfo(string versionName)
		{
			VersionName = versionName;
		}

		public string VersionName { get; private set; }
	}
}
