// Stand-in for Mono.Android's Java.IO.File: a path of this machine.
namespace Java.IO
{
	public class File
	{
		public File(string pathname)
		{
			Path = pathname;
		}

		public string AbsolutePath
		{
			get { return System.IO.Path.GetFullPath(Path); }
		}

		public string Path { get; private set; }
	}
}
