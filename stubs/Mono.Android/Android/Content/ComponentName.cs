// Stand-in for Mono.Android's Android.Content.ComponentName: the component that handles an intent; on this host,
// a program of the machine.
namespace Android.Content
{
	public sealed class ComponentName
	{
		public ComponentName(string pkg, string cls)
		{
			PackageName = pkg;
			ClassName = cls;
		}

		public string ClassName { get; private set; }

		public string PackageName { get; private set; }
	}
}
