// Stand-in for Mono.Android's Android.Content.PM.ApplicationInfo.
namespace Android.Content.PM
{
	public class ApplicationInfo
	{
		internal ApplicationInfo(string packageName, string dataDir)
		{
			PackageName = packageName;
			DataDir = dataDir;
		}

		public string DataDir { get; private set; }

		public string PackageName { get; private set; }
	}
}
