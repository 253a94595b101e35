// Stand-in for Mono.Android's Android.Runtime.JavaArray<T>: a Java array is a list kept in JNIEnv's handle table.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
	public static class JavaArray<T>
	{
		public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
		{
			var items = JNIEnv.GetValue(handle) as IList<T>;
			return items == null ? null : new List<T>(items);
		}

		public static IntPtr ToLocalJniHandle(IList<T> value)
		{
			return value == null ? IntPtr.Zero : JNIEnv.NewHandle(new List<T>(value));
		}
	}
}
