// Stand-in for Java.Interop's JniType: a Java class, known by its name and a handle.
using Android.Runtime;

namespace Java.Interop
{
	public sealed class JniType
	{
		public JniType(string name)
		{
			Name = name;
			PeerReference = new JniObjectReference(JNIEnv.NewHandle(name));
		}

		public string Name { get; private set; }

		public JniObjectReference PeerReference { get; private set; }
	}
}
