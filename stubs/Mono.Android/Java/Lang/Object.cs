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
			if (handle == IntPtr.Zero)
				return null;

			lock (typeof(Object))
			{
				if (JNIEnv.GetValue(handle) is T peer)
					return peer;

				return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { handle, transfer }, null);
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
