// Stand-in for Mono.Android's Android.OS.Environment: the shared ("external") storage of this host is the user's
// home folder; it is mounted when that folder exists.
using System.IO;

namespace Android.OS
{
	public static class Environment
	{
		public const string DirectoryDownloads = "Download";
		public const string MediaMounted = "mounted";

		public static string ExternalStorageState
		{
			get { return Directory.Exists(StorageRoot) ? MediaMounted : "removed"; }
		}

		private static string StorageRoot
		{
			get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile); }
		}

		public static Java.IO.File GetExternalStoragePublicDirectory(string type)
		{
			return new Java.IO.File(Path.Combine(StorageRoot, type));
		}
	}
}
