// Stand-in for Mono.Android's Android.Runtime.JNINativeWrapper: no Java side calls back, the delegate is handed on as is.
using System;

namespace Android.Runtime
{
	public static class JNINativeWrapper
	{
		public static Delegate CreateDelegate(Delegate dlg)
		{
			return dlg;
		}
	}
}
