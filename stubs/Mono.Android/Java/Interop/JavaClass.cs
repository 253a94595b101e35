// Stand-in for the Java VM's side of the Java classes that the stand-in writes itself (AndroidSVG's
// PreserveAspectRatio): such a class is a managed class of this assembly registered under its JNI name ([Register]),
// its Java members are its members registered under their Java names, and a Java enum is a managed enum with its
// constants, values() and valueOf(String) as in Java. A Java object keeps one handle, which its managed peer takes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Android.Runtime;

namespace Java.Interop
{
	internal sealed class JavaClass
	{
		private static readonly Dictionary<object, IntPtr> handles = new Dictionary<object, IntPtr>();
		private static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();

		private readonly Type type;

		private JavaClass(Type type)
		{
			this.type = type;
		}

		/// <summary>The stand-in's Java class of that JNI name; null when the stand-in has none.</summary>
		public static JavaClass Find(string jniName)
		{
			var type = typeof(JavaClass).Assembly.GetTypes().FirstOrDefault(t => JavaName(t) == jniName);
			return type == null ? null : new JavaClass(type);
		}

		/// <summary>The Java object of a handle; null when the handle is none of the stand-in's Java objects.</summary>
		public static object GetObject(IntPtr handle)
		{
			lock (handles)
				return objects.TryGetValue(handle, out var value) ? value : null;
		}

		public static unsafe IntPtr InvokeVirtual(object self, string encodedMember, JniArgumentValue* parameters)
		{
			return Invoke(self.GetType(), self, encodedMember, parameters);
		}

		public IntPtr GetStaticField(string encodedMember)
		{
			var name = MemberName(encodedMember);
			if (type.IsEnum)
				return ToHandle(EnumConstant(name));

			return ToHandle(type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).First(f => JavaName(f) == name).GetValue(null));
		}

		public unsafe IntPtr InvokeStatic(string encodedMember, JniArgumentValue* parameters)
		{
			var name = MemberName(encodedMember);
			if (type.IsEnum && name == "values")
				return JNIEnv.NewHandle(Enum.GetValues(type).Cast<object>().Select(ToHandle).ToList());
			if (type.IsEnum && name == "valueOf")
				return ToHandle(EnumConstant((string)Value(parameters[0].Value)));

			return Invoke(type, null, encodedMember, parameters);
		}

		private object EnumConstant(string name)
		{
			if (!Enum.IsDefined(type, name))
				throw new ArgumentException("No enum constant " + JavaName(type).Replace('/', '.').Replace('$', '.') + "." + name);

			return Enum.Parse(type, name);
		}

		private static unsafe IntPtr Invoke(Type type, object self, string encodedMember, JniArgumentValue* parameters)
		{
			var name = MemberName(encodedMember);
			var flags = BindingFlags.Public | BindingFlags.NonPublic | (self == null ? BindingFlags.Static : BindingFlags.Instance);
			var method = type.GetMethods(flags).First(m => JavaName(m) == name);
			var arguments = new object[method.GetParameters().Length];
			for (int i = 0; i < arguments.Length; i++)
				arguments[i] = Value(parameters[i].Value);

			try
			{
				return ToHandle(method.Invoke(self, arguments));
			}
			catch (TargetInvocationException e)
			{
				// The Java exception reaches the caller, as JNI hands it on.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		private static string JavaName(MemberInfo member)
		{
			return member.GetCustomAttribute<RegisterAttribute>()?.Name;
		}

		private static string MemberName(string encodedMember)
		{
			return encodedMember.Substring(0, encodedMember.IndexOf('.'));
		}

		private static IntPtr ToHandle(object value)
		{
			if (value == null)
				return IntPtr.Zero;

			lock (handles)
			{
				if (!handles.TryGetValue(value, out var handle))
				{
					handles[value] = handle = JNIEnv.NewHandle(null);
					objects[handle] = value;
				}

				return handle;
			}
		}

		private static object Value(IntPtr handle)
		{
			return GetObject(handle) ?? JNIEnv.GetValue(handle);
		}
	}
}
