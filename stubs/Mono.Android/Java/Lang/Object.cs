// Stand-in for Mono.Android's Java.Lang.Object: a managed peer known by its handle in JNIEnv's table.
using System;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	public class Object
	{
		public Object()
		{
			SetHandle(JNIEnv.NewHandle(null), JniHandleOwnership.TransferLocalRef);
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
				SetHandle(handle, transfer);
		}

		public IntPtr Handle { get; private set; }

		public virtual JniPeerMembers JniPeerMembers
		{
			get { return null; }
		}

		protected virtual IntPtr ThresholdClass
		{
			get { return IntPtr.Zero; }
		}

		protected virtual Type ThresholdType
		{
			get { return GetType(); }
		}

		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer)
			where T : class
		{
			return (T)GetObject(handle, transfer, typeof(T));
		}

		internal static object GetObject(IntPtr handle, JniHandleOwnership transfer, Type type)
		{
			if (handle == IntPtr.Zero)
				return null;

			lock (typeof(Object))
			{
				var peer = JNIEnv.GetValue(handle);
				if (type.IsInstanceOfType(peer))
					return peer;

				return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { handle, transfer }, null);
			}
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer)
			where T : class
		{
			return GetObject<T>(handle, transfer);
		}

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			Handle = value;
			JNIEnv.SetValue(value, this);
		}
	}
}
