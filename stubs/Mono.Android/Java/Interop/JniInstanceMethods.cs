// Stand-in for Java.Interop's JniInstanceMethods. No Java code runs here: a created instance is a new
// handle for its managed peer, and a Java method hands back a null reference, except one of an object of a Java class
// that the stand-in writes itself (JavaClass).
using System;
using Android.Runtime;

namespace Java.Interop
{
	public sealed class JniInstanceMethods
	{
		public unsafe void FinishCreateInstance(string constructorSignature, Java.Lang.Object self, JniArgumentValue* parameters)
		{
			JNIEnv.SetValue(self.Handle, self);
		}

		public unsafe JniObjectReference InvokeVirtualObjectMethod(string encodedMember, Java.Lang.Object self, JniArgumentValue* parameters)
		{
			var target = JavaClass.GetObject(self.Handle);
			return new JniObjectReference(target == null ? IntPtr.Zero : JavaClass.InvokeVirtual(target, encodedMember, parameters));
		}

		public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
		{
			return new JniObjectReference(JNIEnv.NewHandle(null));
		}
	}
}
