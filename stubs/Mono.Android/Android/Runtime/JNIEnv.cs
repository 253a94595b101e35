// Stand-in for Mono.Android's Android.Runtime.JNIEnv. No Java VM runs here: a handle is a key into a
// table of the values (strings, arrays, peers) that the managed side handed over.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Runtime
{
	public static class JNIEnv
	{
		private static readonly Dictionary<IntPtr, object> values = new Dictionary<IntPtr, object>();
		private static long lastHandle;

		public static void DeleteLocalRef(IntPtr handle)
		{
			lock (values)
				values.Remove(handle);
		}

		public static Array GetArray(IntPtr handle, JniHandleOwnership transfer, Type elementType)
		{
			var items = GetValue(handle) as System.Collections.IList;
			if (items == null)
				return null;

			// An element that is a handle (a reference to a Java object) comes back as its peer.
			var array = Array.CreateInstance(elementType, items.Count);
			for (int i = 0; i < items.Count; i++)
				array.SetValue(items[i] is IntPtr element ? Java.Lang.Object.GetObject(element, transfer, elementType) : items[i], i);
			return array;
		}

		public static IntPtr NewString(string text)
		{
			return text == null ? IntPtr.Zero : NewHandle(text);
		}

		public static IntPtr ToLocalJniHandle(Java.Lang.Object value)
		{
			return value == null ? IntPtr.Zero : value.Handle;
		}

		internal static object GetValue(IntPtr handle)
		{
			lock (values)
				return values.TryGetValue(handle, out var value) ? value : null;
		}

		internal static IntPtr NewHandle(object value)
		{
			var handle = new IntPtr(Interlocked.Increment(ref lastHandle));
			if (value != null)
				SetValue(handle, value);
			return handle;
		}

		internal static void SetValue(IntPtr handle, object value)
		{
			lock (values)
				values[handle] = value;
		}
	}
}
