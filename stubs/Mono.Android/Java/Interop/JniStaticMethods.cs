// Stand-in for Java.Interop's JniStaticMethods. No Java code runs here: a static Java method hands back a null reference.
using System;

namespace Java.Interop
{
	public sealed class JniStaticMethods
	{
		public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
		{
			return new JniObjectReference(IntPtr.Zero);
		}
	}
}
