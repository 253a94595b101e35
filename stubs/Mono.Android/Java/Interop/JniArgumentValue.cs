// Stand-in for Java.Interop's JniArgumentValue: one argument of a Java call.
using System;

namespace Java.Interop
{
	public struct JniArgumentValue
	{
		public JniArgumentValue(IntPtr value)
		{
			Value = value;
		}

		public IntPtr Value { get; private set; }
	}
}
