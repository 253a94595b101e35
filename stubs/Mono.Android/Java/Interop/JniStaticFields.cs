// Stand-in for Java.Interop's JniStaticFields: the static fields of one Java class, kept in memory.
// An object field read before any write is the class's own constant object: one handle, the same on each read.
// The fields of a Java class that the stand-in writes itself (JavaClass) are that class's.
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Interop
{
	public sealed class JniStaticFields
	{
		private readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		private readonly JavaClass javaClass;

		internal JniStaticFields(JavaClass javaClass)
		{
			this.javaClass = javaClass;
		}

		public int GetInt32Value(string encodedMember)
		{
			lock (fields)
				return fields.TryGetValue(encodedMember, out var value) ? (int)value : 0;
		}

		public JniObjectReference GetObjectValue(string encodedMember)
		{
			if (javaClass != null)
				return new JniObjectReference(javaClass.GetStaticField(encodedMember));

			lock (fields)
			{
				if (!fields.TryGetValue(encodedMember, out var value))
					fields[encodedMember] = value = new JniObjectReference(JNIEnv.NewHandle(null));
				return (JniObjectReference)value;
			}
		}

		public void SetValue(string encodedMember, int value)
		{
			lock (fields)
				fields[encodedMember] = value;
		}

		public void SetValue(string encodedMember, JniObjectReference value)
		{
			lock (fields)
				fields[encodedMember] = new JniObjectReference(JNIEnv.NewHandle(JNIEnv.GetValue(value.Handle)));
		}
	}
}
