// Stand-in for Java.Interop's JniStaticMethods. No Java code runs here: a static Java method hands back a null reference,
// except one of a Java class that the stand-in writes itself (JavaClass).
using System;

namespace Java.Interop
{
	public sealed class JniStaticMethods
	{
		private readonly JavaClass javaClass;

		internal JniStaticMethods(JavaClass javaClass)
		{
			this.javaClass = javaClass;
		}

		public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
		{
			return new JniObjectReference(javaClass == null ? IntPtr.Zero : javaClass.InvokeStatic(encodedMember, parameters));
		}
	}
}
